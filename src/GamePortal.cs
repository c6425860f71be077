/*
 * Places a portal midway between the surfaces above and below it and, unless static, makes it
 * drift back and forth along one axis. Init must be called after the portal is positioned, because
 * it raycasts from the current position.
 */
using AlnoLor;
using UnityEngine;

public class GamePortal : MonoBehaviour
{
    public enum EMoveType
    {
        STATIC,
        MOVE_V,
        MOVE_H
    }

    [SerializeField]
    private LayerMask _raycastLayer;

    private EMoveType _moveType;

    public void Init(EMoveType moveType)
    {
        _moveType = moveType;
        _InitPos();
        _InitData();        
    }

    void _InitPos()
    {
         // Example: hits above at y 12 and below at y 2 put the portal at y 7. A ray that hits
         // nothing counts as the portal's own height, so with no ceiling, a floor at 2 and the
         // portal at 8, it moves to 5.
         float upHeight =  _GetRaycastHeight(Vector2.up);
         float downHeight = _GetRaycastHeight(Vector2.down);

        var l_pos = transform.position;
        l_pos.y = (upHeight + downHeight) / 2;
        transform.position = l_pos;
    }

    bool _isPositive;
    float _continueTime;
    Vector3 _moveDir;
    float _moveSpeed;
    float _maxContinueTime;
    void _InitData()
    {
        _isPositive = true;
        switch (_moveType)
        {
            case EMoveType.MOVE_H:
                _moveDir = Vector3.right;
                _moveSpeed = 1;
                _maxContinueTime = 1;
                break;
            case EMoveType.MOVE_V:
                _moveDir = Vector3.up;
                _moveSpeed = 1;
                _maxContinueTime = 1;
                break;
        }
        // Starting halfway through a leg makes the first leg half as long. With speed 1 and
        // one-second legs, the portal first moves 0.5 along its axis, then swings between -0.5 and
        // +0.5 around its start. STATIC skips the switch and never moves.
        _continueTime = 0.5f * _maxContinueTime;
    }
    float _GetRaycastHeight(Vector2 checkDir)
    {
        // Looks up to 1000 units along checkDir, hitting only colliders on _raycastLayer.
        var hit = Physics2D.Raycast(transform.position, checkDir, 1000f, _raycastLayer);
        if (hit.transform != null)
        {
            return hit.point.y;
        }else
        {
            return transform.position.y;
        }
    }

    private void Update()
    {
        if (_moveType == EMoveType.STATIC)
        {
            return;
        }

        _continueTime += Time.deltaTime;
        // Reversing resets the timer to 0, so every leg after the first lasts _maxContinueTime.
        if (_continueTime > _maxContinueTime)
        {
            _continueTime = 0;
            _isPositive = !_isPositive;
        }

        transform.position += _moveDir * Time.deltaTime * _moveSpeed * (_isPositive ? 1 : -1);
    }
}
