/*
 * Moves the player through a small jump-and-fall loop while it waits for a reward. Each frame a
 * fresh press launches it and gravity pulls it down, while its height is held between two limits
 * and it drifts right.
 */
using UnityEngine;


namespace MainGame
{
    /// <summary>
    /// 等待打开奖励
    /// </summary>
    class PlayerStateRewardIdle : BasePlayerState
    {
        private bool _lastPressState;
        private Vector3 _speed;
        private const float MIN_HEIGHT = 4.5f;
        private const float MAX_HEIGHT = 13.5f;

        public PlayerStateRewardIdle(PlayerController owner) : base(EPlayerState.REWARD_IDLE, owner)
        {

        }

        public override void OnEnter(AlnoLor.BaseState exitState, object param)
        {
            base.OnEnter(exitState, param);
            // Starting from the current press state means a press already held on entry doesn't
            // count as a new press.
            _lastPressState = owner.isPressed;
            owner.velocity = new Vector3(1, 0, 0);
        }

        public override void OnRuning(object param)
        {
            base.OnRuning(param);

            // Only a rising edge (not pressed last frame, pressed now) starts a jump, so holding
            // the button jumps once.
            if (_lastPressState == false && owner.isPressed)
            {
                MainGame.GlobalUnit.audioManager.PlayOneShot(AudioIDs.RIDE_JUMP);
                owner.velocity = new Vector3(3, 6, 0);
            }
            _lastPressState = owner.isPressed;

            owner.velocity += (GameCommon.downAddSpeed + new Vector3(0, -8, 0)) * Time.deltaTime;
            Vector3 newPos = owner.transform.localPosition + owner.velocity * Time.deltaTime;

            // At the floor the velocity resets to the slow rightward drift. At the ceiling only
            // the position is clamped, so the remaining velocity and gravity bring the player back
            // down.
            if (newPos.y < MIN_HEIGHT)
            {
                newPos.y = MIN_HEIGHT;
                owner.velocity = new Vector3(1, 0, 0);
            }
            if (newPos.y > MAX_HEIGHT)
            {
                newPos.y = MAX_HEIGHT;
            }

            owner.transform.localPosition = newPos;
        }
    }
}
