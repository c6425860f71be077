/*
 * Provides vector helpers for horizontal directions: parsing a Vector3 from text, converting
 * between yaw and direction, and signed angles about an axis. InputToVec and VecToInput are a pair
 * that encode a direction in the XZ plane as an int code: 0 for no input, otherwise 10 plus a
 * 2-degree step. TrackDamp shrinks a follower's offset from its target toward zero over
 * smoothTime, using elapsedTime and velocity that the caller keeps between frames.
 */
using UnityEngine;

namespace AlnoLor
{
    public static class VectorEx
    {
        public static Vector3 ToVector3(this string str)
        {
            // Drops the first and last characters, e.g. the parentheses of "(1,2,3)"; at least
            // three comma-separated values must remain.
            string subStr = str.Substring(1, str.Length - 2);
            //因为都是转换的浮点数,可能值为0
            float[] vals = subStr.SplitToFloat(",", 0);
            return new Vector3(vals[0], vals[1], vals[2]);
        }


        public static Vector3 FromYaw(float yaw)
        {
            // Rotates forward about Y, so yaw 90 gives (1, 0, 0).
            return Quaternion.Euler(0f, yaw, 0f) * Vector3.forward;
        }

        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float angle = Vector3.Angle(from, to);
            // Vector3.Angle is unsigned in [0, 180]. The sign comes from which side of axis the
            // cross product points. Mathf.Sign(0) returns 1, so parallel or opposite vectors give
            // a positive angle.
            Vector3 cross = Vector3.Cross(from, to);
            //计算这个值，是为了知道哪边是顺时针，哪边是逆时针
            float dir = Mathf.Sign(Vector3.Dot(axis, cross));

            return angle * dir;
        }

        public static Vector3 YZero(this Vector3 vec)
        {
            // Starting from zero leaves y at 0 while x and z are copied.
            Vector3 vect = Vector3.zero;
            vect.x = vec.x;
            vect.z = vec.z;
            return vect;
        }

        //计算朝向角
        public static float Yaw(Vector3 vec)
        {
            return AlnoLor.VectorEx.SignedAngle(Vector3.forward, vec.YZero().normalized, Vector3.up);
        }

        private const float MIN_INPUT_ANGLE = 2;
        private const float HALF_MIN_ANGLE = 1f;

        /// <summary>
        /// 输入角度转换为标准的输入方向
        /// </summary>
        public static Vector3 InputToVec(int div)
        {
            // Codes below 10, including 0, mean no input. Code 10 + n means yaw n * 2 degrees,
            // e.g. 55 gives 90 degrees.
            if (div < 10)
            {
                return Vector3.zero;
            }
            div -= 10;
            return FromYaw(div * MIN_INPUT_ANGLE).normalized;
        }

        public static int VecToInput(Vector3 input)
        {
            //转换成直接，转换成在水平面的投影
            input.y = 0;
            if (input.sqrMagnitude > 0f)
            {
                Vector3 inputNormal = input.normalized;
                float angle = SignedAngle(Vector3.forward, inputNormal, Vector3.up);
                angle = angle < 0 ? 360f + angle : angle;
                int result = 0;
                // Step n covers roughly [2n - 1, 2n + 1) degrees, and the sector around 0 wraps
                // across 360 to code 10. Example: 90 degrees gives (89 / 2) truncated to 44, plus
                // 1, so 45 and code 55.
                if (angle <= HALF_MIN_ANGLE || angle > (360 - HALF_MIN_ANGLE))
                {
                    result = 0;
                }
                else
                {
                    result = (int)((angle - HALF_MIN_ANGLE) / MIN_INPUT_ANGLE) + 1;
                }
                return result + 10;
            }
            // A vector with no horizontal part returns 0, the no-input code.
            return 0;
        }
        //追中第二种方法
        public static Vector3 TrackDamp(Vector3 startPos, Vector3 startTargetPos, Vector3 currentTargetPos, float smoothTime, ref float elapsedTime, ref Vector3 velocity)
        {

            // Interpolate from the start to the current target position
            while (elapsedTime <= smoothTime)
            {
                // The loop body always returns, so it runs at most once per call. t is taken
                // before elapsedTime advances, so the first call uses t = 0.
                float t = Mathf.InverseLerp(0, smoothTime, elapsedTime);
                elapsedTime += Time.deltaTime;


                // Example: a start offset of (4, 0, 0), smoothTime 1 and elapsedTime 0.5 give t =
                // 0.5 and om = (2, 0, 0).
                Vector3 om = Vector3.Lerp(startPos - startTargetPos, Vector3.zero, t);
                // velocity is seeded only while it is still near zero, from the offset covered in
                // one frame; later calls leave it unchanged.
                if (om.sqrMagnitude > 0.01f && velocity.sqrMagnitude < 0.01f)
                {
                    velocity = om / Time.deltaTime;
                }
                return currentTargetPos + om;
            }
            // Once elapsedTime passes smoothTime, the target position is returned as is.
            return currentTargetPos;
        }
    }
}
