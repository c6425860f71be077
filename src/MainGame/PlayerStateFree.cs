/*
 * Free fall after the rope is released: on entry the rope is hidden and the velocity is boosted,
 * then each frame gravity moves the player until a new press asks for LINK_PRE. In guide mode it
 * pauses time until the player releases or presses at the heights the guide manager lists. At the
 * last guide step it ends in GUIDE_WAIT.
 */
using UnityEngine;
using AlnoLor;
using AlnoLor.UI;
namespace MainGame
{
    class PlayerStateFree : BasePlayerState
    {
        bool _lastIsPressed;
        public PlayerStateFree(PlayerController owner) : base(EPlayerState.FREE, owner)
        {
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            owner.isLinked = false;
            owner.linkCmp.Hide();
            // The press state at entry is kept so that only a fresh press, not one still held from
            // the previous state, starts a new link.
            _lastIsPressed = owner.isPressed;

            // 引导模式，锁定释放时的速度
            if (GameManager.instance.isGuide)
                owner.cacheScale = 0.65f;
            // Adds one unit to the right, then scales. With the guide's 0.65, velocity (3,2,0)
            // becomes (2.6,1.3,0). Outside the guide the scale grows by deltaTime/5 on each
            // release while it is below 1.2.
            owner.velocity = (owner.velocity + Vector3.right) * owner.cacheScale;
            if (owner.cacheScale < 1.2f && !GameManager.instance.isGuide)
                owner.cacheScale += Time.deltaTime / 5;
        }

        public override void OnRuning(object param)
        {
            base.OnRuning(param);
            var dt = Time.deltaTime;
            var isTriggerGuide = false;
            //------ 引导逻辑 -----
            if (GameManager.instance.isGuide)
            {
                var guideY = GlobalUnit.guideManager.downHeight[GlobalUnit.guideManager.currentIndex];
                
                // Above the target height the player must not press: pressing freezes time and
                // shows the hint. Below it a press is required, except at the last step, which
                // finishes the guide.
                if (owner.transform.position.y >  guideY)
                {
                    if (!owner.isPressed)
                    {
                        Time.timeScale = 1;
                        UIManager.instance.Get<UI_GuidePlay>().HideAllImg();
                    }
                    else
                    {
                        Time.timeScale = 0;
                        UIManager.instance.Get<UI_GuidePlay>().ShowImg(false);
                        return;
                    }
                }
                else
                {

                    if (GlobalUnit.guideManager.currentIndex ==  GlobalUnit.guideManager.downHeight.Length - 1)
                    {
                        Time.timeScale = 1;
                        _isFinished = true;
                        _nextState = EPlayerState.GUIDE_WAIT;
                        return;
                    }

                    if (!owner.isPressed)
                    {
                        Time.timeScale = 0;
                        UIManager.instance.Get<UI_GuidePlay>().ShowImg(true);
                        return;
                    }
                    else
                    {
                        Time.timeScale = 1;
                        UIManager.instance.Get<UI_GuidePlay>().HideAllImg();
                    }
                }
                
                //允许触碰最低线
                if (owner.transform.position.y < guideY -1)
                    isTriggerGuide = true;

            }
            
            if (!isTriggerGuide)
            {
                owner.velocity += GameCommon.downAddSpeed * dt;
            }
            else
            {
                owner.velocity.y = owner.velocity.y / 2;
            }

            owner.transform.localPosition += owner.velocity * dt;
            if (owner.isPressed && !_lastIsPressed)
            {
                _isFinished = true;
                _nextState = EPlayerState.LINK_PRE;
            }
            else
            {
                _lastIsPressed = owner.isPressed;
            }
        }

        public override void OnExit(BaseState enterState, object param)
        {
            base.OnExit(enterState, param);
            // Every exit advances the guide index, so each fall uses up one guide step.
            GlobalUnit.guideManager.currentIndex++;
        }
    }

}
