/*
 * Swinging on an attached rope: the player circles the link point at a fixed speed of 8 while the
 * press is held and drops into FREE on release. Guide mode freezes time until the player holds
 * below the guide's up height and releases above it.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.UI;

namespace MainGame
{
    class PlayerStateLinkIng : BasePlayerState
    {
        private float _speed;
        public PlayerStateLinkIng(PlayerController owner) : base(EPlayerState.LINK_ING, owner)
        {
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            owner.isLinked = true;
            _speed = 8;
            // Kept so a continued game can restart at this rope's x.
            owner.lastLinkX = (int)owner.linkData.linkPos.x;
            //从自由态转换到线性态要生成一个线性阶段的横梁
            if (exitState.id == (int)EPlayerState.LINK_PRE)
            {
                WorldController.instance.GenLieHeng(owner.linkData.linkPos);
            }
            // Roughly even odds between the two move sounds.
            if (UnityEngine.Random.Range(0, 10000) > 5000)
                GlobalUnit.audioManager.PlayOneShot(owner.AUDIO_MOVE1_ID);
            else
                GlobalUnit.audioManager.PlayOneShot(owner.AUDIO_MOVE2_ID);
        }

        public override void OnRuning(object param)
        {
            base.OnRuning(param);
            
            //------ 引导逻辑 -----
            if (GameManager.instance.isGuide)
            {
                var guideY = GlobalUnit.guideManager.upHeight[GlobalUnit.guideManager.currentIndex];
                if (owner.transform.position.y < guideY)
                {
                    if (owner.isPressed)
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
                else
                {
                    if (owner.isPressed)
                    {
                        Time.timeScale = 0;
                        UIManager.instance.Get<UI_GuidePlay>().ShowImg(false);
                        return;
                    }
                    else
                    {
                        Time.timeScale = 1;
                        UIManager.instance.Get<UI_GuidePlay>().HideAllImg();
                    }
                }
            }


            Vector3 pivot = owner.linkData.linkPos;
            Vector3 playerPos = owner.transform.localPosition;
            Vector3 deltaDis = playerPos - pivot;
            // Velocity is the circle tangent times the speed, so the motion follows the circle
            // with no gravity applied.
            owner.velocity = Vector3.Cross(deltaDis, Vector3.back).normalized * _speed;
            owner.transform.localPosition += owner.velocity * Time.deltaTime;

            if (!owner.isPressed)
            {
                _isFinished = true;
                _nextState = EPlayerState.FREE;
            }
        }

        public override void OnExit(BaseState enterState, object param)
        {
            base.OnExit(enterState, param);

            // Flips the side flag on every release.
            owner.isLeft = !owner.isLeft;
        }
    }

}
