/*
 * Converts millisecond counts to float seconds, e.g. 250 becomes 0.25; the byte overload covers 0
 * to 0.255 s.
 */
namespace AlnoLor.Utils
{
    public static class TimeUtils
    {
        public const float MILLI_TO_SECOND = 0.001f;
        public static float GetFromMillisecond(int time)
        {
            return time * MILLI_TO_SECOND;
        }

        public static float GetFromMillisecond(byte time)
        {
            return time * MILLI_TO_SECOND;
        }
    }
}
