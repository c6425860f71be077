/*
 * Reads local wall-clock time as 100-nanosecond ticks, or as milliseconds by dividing the ticks by
 * 10000.
 */
using System;
namespace AlnoLor
{
    public static class TimeHelper
    {
        private const float TICK_TO_MILLIS = 0.0001f;

        public static long GetNowTicks()
        {
            return DateTime.Now.Ticks;
        }

        public static long GetNowMillis()
        {
            return DateTime.Now.Ticks / 10000;
        }
    }
}
