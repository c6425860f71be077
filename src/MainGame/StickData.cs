/*
 * Level layout data stored as a ScriptableObject asset, with upper and lower lists of stick
 * entries; WorldController hands an array of these to LevelGenerator.
 */
using System;
using UnityEngine;

namespace MainGame
{
    [Serializable]
    public class SampleStickData : ScriptableObject
    {
        public int level;
        public float minX;
        public SampleStickItemData[] upList;
        public SampleStickItemData[] downList;
    }

    [Serializable]
    public class SampleStickItemData : IComparable<SampleStickItemData>
    {
        public int stickIndex;
        public Vector3 position;

        /// <summary>
        /// Sorts by x position only, ascending; y and z are ignored.
        /// </summary>
        public int CompareTo(SampleStickItemData obj)
        {
            return position.x.CompareTo(obj.position.x);
        }
    }
}
