/*
 * Checks the device model and nudges UI elements. The check returns true only when Unity's
 * reported device model equals one of five hard-coded identifiers; the other method shifts a
 * RectTransform down.
 */
using UnityEngine;

namespace MainGame
{
    static class IOSHelper
    {
        public static bool CheckIsIPhoneX()
        {
            var iPhone = UnityEngine.SystemInfo.deviceModel;
            bool iPhoneXR = iPhone.Equals ("iPhone11,8");
            bool iPhoneX = iPhone.Equals ("iPhone10,3") || iPhone.Equals ("iPhone10,6");
            bool iPhoneXS = iPhone.Equals ("iPhone11,2");
            bool iPhoneXSMax = iPhone.Equals ("iPhone11,6");
            return iPhoneXR || iPhoneX || iPhoneXS || iPhoneXSMax;
        }
        
        public static void MoveRectTransform(this RectTransform rectTrans)
        {
            // The offset adds to the current position, so each call moves the element 50 units
            // further down: two calls give -100 on y.
            rectTrans.anchoredPosition3D += new Vector3(0, -50, 0);
        }
    }
}
