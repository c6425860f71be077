/*
 * Holds compile-time constants for a resource location and a server endpoint with its port.
 */
using UnityEngine;
namespace MainGame.Common
{
    class GlobalDefine
    {
        public const string RES_SERVER_IP = "http://192.168.10.75/res";


        #region Server
        public const string SERVER_IP = "203.0.113.10";
        public const int SERVER_PORT = 8215;
        #endregion

    }
}
