/*
 * Moves a background fish left at a set speed every frame. Once it is more than 15 units left of
 * the player, it flips to face right and swims right until Init resets it. It stays still while no
 * player is assigned.
 */
using UnityEngine;

namespace MainGame
{
    /// <summary>
    /// 背景中游动的鱼: swims against the run, turning back once it is far behind the player
    /// </summary>
    public class FishObj : MonoBehaviour
    {
        public float speed = 1.5f;
        [HideInInspector]
        public Transform _playerObj;

        private float _direction;

        public void Init()
        {
            _direction = -1f;
            transform.localEulerAngles = Vector3.zero;
        }

        private void Update()
        {
            if (_playerObj == null)
                return;
            if (_direction < 0 && transform.position.x < _playerObj.position.x - 15f)
            {
                _direction = 1f;
                transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            transform.position += Vector3.right * _direction * speed * Time.deltaTime;
        }
    }
}
