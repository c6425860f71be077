/*
 * Shared static tuning values: a downward acceleration vector and a link speed.
 */
using UnityEngine;

namespace MainGame
{
    public class GameCommon
    {
        //重力加速度
        public static Vector3 downAddSpeed = new Vector3(0, -9f, 0);
        public static float linkSpeed = 50f;
    }
}
