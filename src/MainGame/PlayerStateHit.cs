/*
 * Entered when the controller reports a collision: it detaches the rope and stops rotation. For
 * the main player it plays the death sound, broadcasts GAME_OVER and calls GameManager.GameOver,
 * which stops scoring and saves any new best.
 */
using UnityEngine;
using AlnoLor;
namespace MainGame
{
    class PlayerStateHit : BasePlayerState
    {
        public PlayerStateHit(PlayerController owner) : base(EPlayerState.HIT, owner)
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
                GlobalUnit.audioManager.PlayOneShot(owner.AUDIO_DEAD_ID);
                LTEventCenter.SendNotify("GAME_OVER");
                GameManager.instance.GameOver();
            }
        }
    }

}
