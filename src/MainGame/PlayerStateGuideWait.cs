/*
 * Final state of a guided run: it detaches the rope and stops auto rotation. For the main player
 * it also ends the game and swaps the guide play UI for the guide finish UI.
 */
using UnityEngine;
using AlnoLor;
namespace MainGame
{
    class PlayerStateGuideWait : BasePlayerState
    {
        public PlayerStateGuideWait(PlayerController owner) : base(EPlayerState.GUIDE_WAIT, owner)
        {
        }
        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            owner.isLinked = false;
            owner.autoRotate = false;
            owner.linkCmp.Hide();
            if (owner.isMainPlayer)
            {
                LTEventCenter.SendNotify("GAME_OVER");
                LTEventCenter.SendNotify("CLOSE_UI_GuidePlay");
                LTEventCenter.SendNotify("OPEN_UI_GuideFinish");
            }
        }
    }

}
