using UnityEngine;

namespace AlnoLor.UI
{
    /// <summary>
    /// 按下/抬起事件的接收点
    /// </summary>
    public class LTPointHandler : MonoBehaviour
    {
    }
}
