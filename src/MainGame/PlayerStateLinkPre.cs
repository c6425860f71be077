/*
 * Rope in flight: the player keeps falling under gravity while the rope grows toward the link
 * point found by a diagonal raycast. It goes to LINK_ING when the rope is fully extended, or to
 * FREE if the press is released first.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.UI;
namespace MainGame
{
    class PlayerStateLinkPre : BasePlayerState
    {
        public PlayerStateLinkPre(PlayerController owner) : base(EPlayerState.LINK_PRE, owner)
        { 
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            owner.isLinked = true;
            var vel = owner.velocity;
            // Horizontal speed is made non-negative at entry.
            if (vel.x < 0)
                vel.x = -vel.x;
            owner.velocity = vel;

            owner.CheckRaycast(new Vector2(1, 1));
            owner.linkCmp.Show(owner.linkData.linkPos);

            GlobalUnit.audioManager.PlayOneShot(owner.AUDIO_PRELINK_ID);
            owner.PlayParticle();
        }

        public override void OnRuning(object param)
        {
            base.OnRuning(param);
            var isTriggerGuide = false;
            
            //------ 引导逻辑 -----
            if (GameManager.instance.isGuide)
            {
                // In the guide, letting go here freezes time and shows the hint, and holding
                // resumes normal time.
                var guideY = GlobalUnit.guideManager.downHeight[GlobalUnit.guideManager.currentIndex];

                //允许触碰最低线
                if (owner.transform.position.y < guideY - 1)
                    isTriggerGuide = true;

                if ( owner.isPressed)
                {

                    Time.timeScale = 1;
                    UIManager.instance.Get<UI_GuidePlay>().HideAllImg();
                }
                else
                {
                    Time.timeScale = 0;
                    UIManager.instance.Get<UI_GuidePlay>().ShowImg(true);
                    return;
                }
            }

            if (!isTriggerGuide)
            {
                owner.velocity += GameCommon.downAddSpeed * Time.deltaTime;
            }
            else
            {
                owner.velocity.y = owner.velocity.y / 2;
            }

            owner.transform.localPosition += owner.velocity * Time.deltaTime;
            owner.linkData.currentLinkLength += Time.deltaTime * GameCommon.linkSpeed;
            // Progress is the grown length over the target length, clamped to 0..1. A target of 4
            // with 4.1 grown gives 1 and attaches. This is checked before release, so a full rope
            // wins in the same frame.
            var percent = Mathf.Clamp01(owner.linkData.currentLinkLength / owner.linkData.linkLength);

            if (percent >= 1)
            {
                _isFinished = true;
                _nextState = EPlayerState.LINK_ING;
            }
            else
            {
                if (!owner.isPressed)
                {
                    _isFinished = true;
                    _nextState = EPlayerState.FREE;
                }
            }
        }

        public override void OnExit(BaseState enterState, object param)
        {
            base.OnExit(enterState, param);
        }
    }

}
