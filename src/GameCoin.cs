/*
 * Drives a collectible, either a coin or energy, that bobs up and down until the player comes near
 * and then homes in on the player. Init centers the item vertically between the nearest surfaces
 * above and below, found by 2D raycasts, and resets the bobbing state. Update bobs only while the
 * game state is GAME. When the player enters a small box around the item, it switches to smoothed
 * homing, which goes on regardless of game state until the object is disabled.
 */
using UnityEngine;
using AlnoLor;
using MainGame;

public class GameCoin : MonoBehaviour
{
    public enum ECoinType
    {
        COIN = 0,
        ENERGY = 1
    }

    public ECoinType coinType;

    [SerializeField]
    LayerMask _upLayer;
    [SerializeField]
    LayerMask _downLayer;

    /// <summary>
    /// Homing box: the player must be within 8 units vertically and 2 units horizontally.
    /// </summary>
    const float CHECK_DISTANCE_Y = 8f;
    const float CHECK_DISTANCE_X = 2f;
    const float SMOOTH_TIME = 0.4f;
    float _smoothTime;

    [HideInInspector]
    public Transform targetPlayer;
    public Transform _view;

    private bool _isAutoGoing = false;
    private Vector3 _velocity;

    public void Init()
    {
        _isAutoGoing = false;
        _isUp = true;
        _continueTime = 0;
        _InitPos();
    }

    void _InitPos()
    {
        var upHeight = _GetRaycastHeight(Vector2.up, _upLayer);
        var downHeight = _GetRaycastHeight(Vector2.down, _downLayer);
        var pos = transform.position;
        // Takes the midpoint of the two hits. For example, a ceiling at 10 and a floor at 2 give y
        // = 6. A side with no hit falls back to the current y, so with no ceiling hit, a floor at
        // 2 and a start at 6, the result is 4.
        pos.y = (upHeight + downHeight) / 2f;
        transform.position = pos;
    }

    /// <summary>
    /// Returns the y of the first hit within 1000 units along checkDir on the given layers, or the
    /// current y when nothing is hit.
    /// </summary>
    float _GetRaycastHeight(Vector2 checkDir, LayerMask mask)
    {
        var hit = Physics2D.Raycast(transform.position, checkDir, 1000f, mask);
        if (hit.transform != null)
        {
            return hit.point.y;
        }
        return transform.position.y;
    }
    bool _isUp = true;
    float _continueTime = 0f;
    float _rotateSpeed = 150f;
    float _floatSpeed = 1f;
    private void Update()
    {
        if (targetPlayer == null)
        {
            return;
        }
        if (_isAutoGoing)
        {
            transform.position = Vector3.SmoothDamp(transform.position, targetPlayer.position, ref _velocity, _smoothTime);
            // The smooth time shrinks by elapsed time and stops at zero, so the pull tightens each
            // frame. From 0.4 it reaches zero after 0.4 seconds.
            _smoothTime -= Time.deltaTime;
            if (_smoothTime < 0) _smoothTime = 0;
        }
        else
        {
            if (GameManager.instance.eState != EGameState.GAME)
            {
                return;
            }
            
            var checkDis = targetPlayer.position - transform.position;
            if (Mathf.Abs(checkDis.y) < CHECK_DISTANCE_Y && Mathf.Abs(checkDis.x) < CHECK_DISTANCE_X )
            {
                _isAutoGoing = true;
                _smoothTime = SMOOTH_TIME;
                _velocity = Vector3.zero;
            }

            if (_isUp)
            {
                transform.position += Vector3.up * Time.deltaTime * _floatSpeed;
            }
            else
            {
                transform.position += Vector3.down * Time.deltaTime * _floatSpeed;
            }
            _continueTime += Time.deltaTime;
            // Direction flips after each second, so at speed 1 the item drifts about one unit up
            // and then one unit down.
            if (_continueTime > 1f)
            {
                _isUp = !_isUp;
                _continueTime = 0;
            }
        }
    }

    /// <summary>
    /// Homing is switched off on disable, so a pooled object starts in bobbing mode when reused.
    /// </summary>
    private void OnDisable()
    {
        _isAutoGoing = false;
    }
}
