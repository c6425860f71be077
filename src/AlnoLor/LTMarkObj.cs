using UnityEngine;

namespace AlnoLor
{
    /// <summary>
    /// 给节点打标记, 逻辑按markStr查找
    /// </summary>
    public class LTMarkObj : MonoBehaviour
    {
        public string markStr;
    }
}
