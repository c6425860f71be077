/*
 * Holds a guide step index, starting at 0, and fixed up and down heights for four entries.
 */
using UnityEngine;

namespace MainGame
{
    class GuideManager
    {
        public int currentIndex;

        public readonly float[] upHeight = new float[] { 7, 7, 7, 7 };
        public readonly float[] downHeight = new float[] { 7, 7, 7, 7 };
        public GuideManager()
        {
            currentIndex = 0;
        }
    }
}
