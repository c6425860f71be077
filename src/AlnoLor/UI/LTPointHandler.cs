using UnityEngine;

namespace AlnoLor.UI
{
    /// <summary>
    /// 可按下的界面节点的标记
    /// </summary>
    public class LTPointHandler : MonoBehaviour
    {
    }
}
