/*
 * On entry it breaks the player's link, hides the link component and sets lastLinkX back to 4
 * before waiting.
 */
using AlnoLor;
using UnityEngine;


namespace MainGame
{
    class PlayerStateRewardWait : BasePlayerState
    {
        public PlayerStateRewardWait(PlayerController owner) : base(EPlayerState.REWARD_WAIT, owner)
        {
          
        }
        
        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            owner.isLinked = false;
            owner.linkCmp.Hide();
            owner.lastLinkX = 4;
        }
    }
}
