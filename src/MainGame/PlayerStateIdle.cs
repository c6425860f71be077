/*
 * Start-of-run state: the player hangs from a rope found straight above and swings as a damped
 * pendulum until a press follows a start event. Its event handlers are registered only while this
 * state is active, and OnExit passes the chosen mode to GameManager.StartGame.
 */
using AlnoLor;
using UnityEngine;

namespace MainGame
{
    class PlayerStateIdle : BasePlayerState
    {
        private bool _isStarted;
        private bool _isContinue;
        private LTEventContainer _eventContainer;
        private float _currentSpeed;
        private bool _isStop;
        private const float _decreaseSpeed = 0.2f;
        private bool _isGuide;
        /// <summary>
        /// Events are bound here but registered in OnEnter and unregistered in OnExit, so start
        /// events only count while idle.
        /// </summary>
        public PlayerStateIdle(PlayerController owner) : base(EPlayerState.IDLE, owner)
        {
            _eventContainer = new LTEventContainer();
            _eventContainer.BindEvent("PRESS_START", _HandlePressStart);
            _eventContainer.BindEvent("REWARD_REPLAY", _HandleRewardReplay);
            _eventContainer.BindEvent("ENTER_USER_GUIDE", _HandleEnterGuide);
        }

        private void _HandleRewardReplay()
        {
            _isStarted = true;
            // A replay from the reward screen continues the run, keeping its score and progress.
            _isContinue = true;
        }

        private void _HandlePressStart()
        {
            _isStarted = true;
            _isContinue = false;
        }

        private void _HandleEnterGuide()
        {
            // Guide start: the swing is frozen, a press is only accepted after a 0.1 s timer, and
            // the guide index restarts at 0.
            LTTimeManager.instance.AddTimer(0.1f, () => { _isStarted = true; }, 1);
            _isGuide = true;
            owner.velocity = Vector3.zero;
            _isStop = true;
            GlobalUnit.guideManager.currentIndex = 0;
        }

        /// <summary>
        /// Collisions are ignored while idle; only a finished press moves on.
        /// </summary>
        public override EPlayerState GetNextState()
        {
            if (_isFinished)
            {
                return _nextState;
            }
            return EPlayerState.NONE;
        }

        public override void OnEnter(BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            _isGuide = false;
            owner.isLinked = true;
            owner.isIdle = true;
            _eventContainer.RegistAll();
            _isStarted = false;
            _currentSpeed = 3;
            _isStop = false;

            owner.autoRotate = true;
            // The x is rounded up to a whole unit and y is set to 7, so x 5.2 gives (6,7,0). The
            // camera is reset to that point offset by (-4,-3,0).
            int baseX =(int) Mathf.Ceil(owner.transform.position.x);
            Vector3 pos = new Vector3(baseX, 7, 0);

            owner.transform.localPosition = pos;
            owner.transform.localEulerAngles = new Vector3(0, 0, 0);
            owner.AdjustHeight();
            LTEventCenter.SendNotifyObj("RESET_CAMERA", pos + new Vector3(-4, -3, 0));

            // The upward raycast sets the link point, and the rope starts at full length.
            owner.CheckRaycast(Vector2.up);
            owner.linkData.currentLinkLength = owner.linkData.linkLength;
            owner.linkCmp.Show(owner.linkData.linkPos);

            WorldController.instance.GenLieHeng(owner.linkData.linkPos);
        }

        public override void OnRuning(object param)
        {
            base.OnRuning(param);
            Vector3 pivot = owner.linkData.linkPos;
            if (!_isStop)
            {
                Vector3 playerPos = owner.transform.localPosition;
                Vector3 deltaDis = playerPos - pivot;
                
                // Tangent of the circle around the pivot: hanging straight below gives (1,0,0).
                // Speed decays toward zero by 0.2 per second and gains from gravity through
                // -20*dt*tangent.y. The moved position is pulled back to linkLength from the
                // pivot, so the distance stays fixed.
                Vector3 swingV3 = Vector3.Cross(deltaDis, Vector3.back).normalized;
                if (_currentSpeed > 0)
                {
                    _currentSpeed -= _decreaseSpeed * Time.deltaTime;
                    if (_currentSpeed < 0)
                        _currentSpeed = 0;
                }
                else if (_currentSpeed < 0)
                {
                    _currentSpeed += _decreaseSpeed * Time.deltaTime;
                    if (_currentSpeed > 0)
                        _currentSpeed = 0;
                }
                _currentSpeed -= 20 * Time.deltaTime * swingV3.y;
                owner.velocity = swingV3 * _currentSpeed;
                Vector3 newPos = owner.transform.localPosition + owner.velocity * Time.deltaTime;
                Vector3 normal = (newPos - pivot).normalized;
                Vector3 lockPos = pivot + normal * owner.linkData.linkLength;
                owner.transform.localPosition = lockPos;
                
            }
            else
            {
                owner.velocity = Vector3.zero;
                // Frozen: the player hangs straight down at rope length with no velocity.
                Vector3 lockPos =  pivot + Vector3.down*owner.linkData.linkLength;
                owner.transform.localPosition = lockPos;
            }

            // Needs both a held press and a start event.
            if (owner.isPressed && _isStarted)
            {
                _isFinished = true;
                _nextState = EPlayerState.LINK_ING;
            }
        }

        public override void OnExit(BaseState enterState, object param)
        {
            base.OnExit(enterState, param);
            owner.isCollision = false;
            _eventContainer.UnRegistAll();
            // Starting the game on exit makes the score timer begin exactly when the player first
            // links.
            GameManager.instance.StartGame(_isContinue, _isGuide);
            LTEventCenter.SendNotify("START_GAME");

        }
    }

}
