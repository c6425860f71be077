/*
 * Extension helpers: parsing a delimited string into floats, and GameObject shortcuts that set the
 * active state or set the layer across a hierarchy.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace AlnoLor
{
    public static class StringEx
    {
        /// <summary>
        /// 按分隔符拆成浮点数组, 无法转换的项取默认值
        /// </summary>
        public static float[] SplitToFloat(this string str, string separator, float defaultValue)
        {
            // Null or empty input gives an empty array, not one default item.
            if (string.IsNullOrEmpty(str))
            {
                return new float[0];
            }
            // StringSplitOptions.None keeps empty items, so "1,,x" with separator "," and default
            // 0 gives [1, 0, 0].
            string[] strs = str.Split(new string[] { separator }, StringSplitOptions.None);
            float[] vals = new float[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                // InvariantCulture makes "." the decimal point whatever the device language.
                if (!float.TryParse(strs[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vals[i]))
                {
                    vals[i] = defaultValue;
                }
            }
            return vals;
        }
    }

    public static class GameObjectEx
    {
        /// <summary>
        /// 状态不同时才设置
        /// </summary>
        public static void SetActiveEx(this GameObject obj, bool active)
        {
            // Compares activeSelf, not activeInHierarchy, so a child under an inactive parent
            // still counts as active.
            if (obj.activeSelf != active)
            {
                obj.SetActive(active);
            }
        }

        /// <summary>
        /// 设置自身及所有子节点的层
        /// </summary>
        public static void SetLayerEx(this GameObject obj, int layer)
        {
            obj.layer = layer;
            Transform trans = obj.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                // Recurses depth-first through the whole subtree, inactive children included.
                trans.GetChild(i).gameObject.SetLayerEx(layer);
            }
        }
    }
}
