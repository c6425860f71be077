/*
 * Runtime state of one ride, serializable except for its position, rotation and scale vectors. Its
 * progress helpers cap at the requirement, and equality compares id only.
 */
using System;
using UnityEngine;


namespace MainGame
{
    [Serializable]
    public class RideData : IEquatable<RideData>
    {
        public int id;
        public string rideName;
        public string iconPath;
        public string modelPath;
        public ERideState rideType;
        public int maxRequireCount;
        public int valueCoin;
        public int currentCount;

        [NonSerialized]
        public Vector3 position;
        [NonSerialized]
        public Vector3 rotation;
        [NonSerialized]
        public Vector3 scale;

        /// <summary>
        /// Fraction from 0 to 1 of currentCount over maxRequireCount, capped at 1. For example, 3
        /// of 4 gives 0.75, and a zero requirement with a zero count returns 1 because 0 &gt;= 0.
        /// </summary>
        public float progress
        {
            get
            {
                if (currentCount >= maxRequireCount)
                {
                    return 1;
                }
                return (float)currentCount / maxRequireCount;
            }
        }

        /// <summary>
        /// Caps the text at the requirement, so a count of 7 against 5 prints "5/5" rather than
        /// "7/5".
        /// </summary>
        public string progressStr
        {
            get
            {
                if (currentCount > maxRequireCount)
                {
                    return string.Format("{0}/{0}", maxRequireCount);
                }
                return string.Format("{0}/{1}", currentCount, maxRequireCount);
            }
        }

        public bool Equals(RideData other)
        {
            return id.Equals(other.id);
        }
    }
}
