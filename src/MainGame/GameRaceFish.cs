/*
 * Steers a racing fish forward through a corridor, keeping it away from the surfaces above and
 * below and pacing it against the player. Each frame in the GAME state, Update picks a waypoint 2
 * units ahead using raycasts. It sets a base speed of 6, or 15 when the fish has fallen behind,
 * scales that speed up briefly near the player or down when far ahead, and eases the heading
 * toward the direction of travel. Init resets the boost timer, heading and speed state.
 * playerTrans must be set before Update runs.
 */
using UnityEngine;
namespace MainGame
{
    public class GameRaceFish : MonoBehaviour
    {
        public float emojiDistanceMin = 2f;
        public float emojiDistanceMax = 3f;
        public float fastTime = 2f;

        public EChestType chestType;

        public LayerMask _upMask;
        public LayerMask _downMask;

        bool _isFast;
        public bool isFast {
            get {
                return _isFast;
            }
        }
        [HideInInspector]
        public Transform playerTrans;


        public GameObject emoji;

        Vector3 _velocity;
        float _speed;
        float _zAngle;
        float _angleVelocity;

        Vector3 _targetPoint;

        float _fastTime;

        const float X_CHECK_DISTANCE = 2f;
        const float Y_CHECK_DISTANCE = 3f;

        private void Update()
        {
            if (GameManager.instance.eState != EGameState.GAME)
            {
                return;
            }
            // Fast mode turns on once the fish is more than 5 units behind the player and turns
            // off only when it is more than 10 units ahead. The gap between the two thresholds
            // stops it from toggling at a single point.
            if (transform.position.x < playerTrans.position.x - 5f && !_isFast)
            {
                _isFast = true;
            }
            else if (transform.position.x > playerTrans.position.x + 10f && _isFast)
            {
                _isFast = false;
            }
               
            _CalcWayPoint();
            var checkDirection = _targetPoint - transform.position;
            _speed = _isFast ? 15f : 6f;
            float speedScale = 1f;
            // While the fish is less than 2 units ahead of the player, or behind, it spends its
            // boost timer at 1.2x speed. More than 5 units ahead, it slows to 0.8x. For example, a
            // base speed of 6 becomes 7.2 or 4.8.
            if (transform.position.x - playerTrans.position.x < X_CHECK_DISTANCE && _fastTime > 0f)
            {
                _fastTime -= Time.deltaTime;
                speedScale = 1.2f;
            }
            else if (transform.position.x - playerTrans.position.x > 5f)
            {
                speedScale = 0.8f;
            }
            _velocity = checkDirection.normalized * _speed * speedScale;
            var pos = transform.position + _velocity * Time.deltaTime;
           
            // The heading is the signed angle of the velocity from +x in degrees. It is eased over
            // about 0.1 s, so turns are not instant.
            var zAngle = Vector2.SignedAngle(Vector2.right, _velocity);
            _zAngle = Mathf.SmoothDamp(_zAngle, zAngle, ref _angleVelocity, 0.1f);
            var rotation = Quaternion.Euler(0, 0, _zAngle);
           
            transform.SetPositionAndRotation(pos, rotation);
        }

        public void Init()
        {
            _CalcWayPoint();
            // The heading starts from the current z rotation, so the first frames ease from there.
            _zAngle = transform.rotation.eulerAngles.z;
            _angleVelocity = 0f;
            _fastTime = fastTime;
            _isFast = false;
            _velocity = new Vector3(5f, 0, 0);
        }

        void _CalcWayPoint()
        {
            var upPoint = _GetUpPoint();
            var downPoint = _GetDownPoint();
            _targetPoint = transform.position + new Vector3(X_CHECK_DISTANCE, 0, 0);
            // If the point ahead is within 3 units of both surfaces, the fish aims for the middle.
            // Otherwise the target is clamped to 3 below the upper hit or 3 above the lower hit.
            // For example, up 10, down 0 and y 8 give a target y of 7.
            if (_targetPoint.y > upPoint - Y_CHECK_DISTANCE && _targetPoint.y < downPoint + Y_CHECK_DISTANCE)
            {
                _targetPoint.y = (upPoint + downPoint) / 2f;
            }
            else if (_targetPoint.y > upPoint - Y_CHECK_DISTANCE)
            {
                _targetPoint.y = upPoint - Y_CHECK_DISTANCE;
            }
            else if (_targetPoint.y < downPoint + Y_CHECK_DISTANCE)
            {
                _targetPoint.y = downPoint + Y_CHECK_DISTANCE;
            }
        }

        public float _GetUpPoint()
        {
            var pos = transform.position + new Vector3(X_CHECK_DISTANCE, 0, 0);
            // Casts upward from 2 units ahead, up to 100 units, on the upper layers, and returns
            // the y of the hit point.
            var hit = Physics2D.Raycast(pos, Vector3.up, 100f, _upMask);
            return hit.point.y;
        }

        public float _GetDownPoint()
        {
            // The downward ray starts 50 units above the point ahead and searches 100 units down
            // on the lower layers.
            var pos = transform.position + new Vector3(X_CHECK_DISTANCE, 50f, 0);
            var hit = Physics2D.Raycast(pos, Vector3.down, 100f, _downMask);
            return hit.point.y;
        }
    }
}
