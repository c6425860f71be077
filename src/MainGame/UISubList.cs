/*
 * Component holding a serialized list of GameObjects that make up one row's columns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MainGame
{
    /// <summary>
    /// 一行中的列
    /// </summary>
    public class UISubList : MonoBehaviour
    {
        public List<GameObject> list;
    }
}
