/*
 * Drives the player. On construction it places the controller at the start point, subscribes to
 * game events and fills a state machine with the eight player states. Event handlers move the
 * controller and force states for reset, continue and the reward sequence. Update asks the current
 * state for its successor each frame and then runs whichever state is current.
 */
using UnityEngine;
using AlnoLor;
namespace MainGame
{
    class ModelPlayer
    {
        private PlayerController _controller;
        private StateMachine _fsm;
        private LTEventContainer _eventContainer;
		private Vector3 _initPos = new Vector3(5f, 7.5f, 0f);

        public ModelPlayer(PlayerController controller)
        {
            _controller = controller;
			_controller.transform.position = _initPos;
            _controller.Reset();

            _eventContainer = new LTEventContainer();
            _eventContainer.BindEvent("RESET_GAME", _HandleResetGame);
            _eventContainer.BindEvent("CONTINUE_GAME", _HandleContinueGame);
            _eventContainer.BindEvent("REWARD_ENTER", _HandleEnterReward);
            _eventContainer.BindEvent("REWARD_EXIT", _HandleRewardExit);
            _eventContainer.BindEvent("REWARD_RIDE_ENTER", _HandleRewardRideEnter);
            _eventContainer.BindEvent("STOP_PLAYER", _HandleStopPlayer);
            _eventContainer.RegistAll();
            _fsm = new StateMachine();
            _fsm.Add(new PlayerStateIdle(_controller));
            _fsm.Add(new PlayerStateLinkPre(_controller));
            _fsm.Add(new PlayerStateFree(_controller));
            _fsm.Add(new PlayerStateLinkIng(_controller));
            _fsm.Add(new PlayerStateHit(_controller));
            _fsm.Add(new PlayerStateGuideWait(_controller));
            _fsm.Add(new PlayerStateRewardIdle(_controller));
            _fsm.Add(new PlayerStateRewardWait(_controller));
        }

        public bool isInited { get; private set; }

        private void _HandleStopPlayer()
        {
            _fsm.ChangeState((int)EPlayerState.REWARD_WAIT);
        }

        private void _HandleRewardRideEnter()
        {
            // During the ride intro the player is placed at a fixed spot and held in REWARD_WAIT,
            // as on STOP_PLAYER.
            _controller.transform.position = new Vector3(4.5f, 6.5f, -5.2f);
            _controller.SwitchRide(EPlayerRideState.RIDE_SHOW);
            _fsm.ChangeState((int)EPlayerState.REWARD_WAIT);
        }

        private void _HandleEnterReward()
        {
            _controller.transform.position = new Vector3(3, 5, 0);
            _fsm.ChangeState((int)EPlayerState.REWARD_IDLE);
            _controller.SwitchRide(EPlayerRideState.ON_RIDE);
        }

        private void _HandleRewardExit()
        {
            _controller.SwitchRide(EPlayerRideState.NO_RIDE);
            _controller.velocity = new Vector3(2, 0, 0);
            _controller.transform.position = new Vector3(3, 8, 0);
            // Leaving the reward scene drops the ride, gives a rightward push of 2 and resumes in
            // LINK_PRE, so the player starts by shooting a new rope.
            _fsm.ChangeState((int)EPlayerState.LINK_PRE);
        }

        private void _HandleResetGame()
        {
            WorldController.instance.Reset(false);
			_controller.transform.position = _initPos;
            _controller.Reset();
            Init();
        }

        private void _HandleContinueGame()
        {
            // A continued game restarts at the x of the last rope attachment, which
            // PlayerStateLinkIng records, at the standard height of 7.5.
            _controller.transform.position = new Vector3(_controller.lastLinkX, 7.5f, 0);
            _controller.Reset();
            Init();
        }

        /// <summary>
        /// Puts the machine into IDLE; Update needs a current state to exist, and this call
        /// provides it.
        /// </summary>
        public void Init()
        {
            isInited = true;
            _fsm.ChangeState((int)EPlayerState.IDLE);
        }

        public void Update()
        {
            var currState = _fsm.currState as BasePlayerState;
            var nextStateID = currState.GetNextState();
            // A change to the state already current is skipped. For example, HIT keeps reporting
            // HIT while isCollision stays set and would otherwise re-enter every frame.
            if (nextStateID != EPlayerState.NONE && nextStateID != currState.currentState)
            {
                _fsm.ChangeState((int)nextStateID);
            }
            // Runs after the transition check, so a newly entered state gets its first update in
            // the same frame.
            _fsm.currState.OnRuning(null);
        }
    }

}
