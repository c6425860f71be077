/*
 * Generates pseudo-random numbers from one static table of 56 ints, so every caller shares a
 * single sequence. InitState fills and mixes the table from a seed and resets two read cursors.
 * InternalSample advances both cursors, writes the difference of their slots back into the table
 * and returns it. Sample scales that value to a double in [0, 1), and Range maps it onto an
 * integer interval, using a two-draw sample when the interval is wider than int.MaxValue. Until
 * InitState runs every slot is zero, so each draw is 0 and Range returns minValue.
 */
namespace AlnoLor
{
    using System;
    using UnityEngine;

    [Serializable]
    public class RandomEx
    {
        // Static Fields
        private static readonly int[] _seedArray = new int[56];
        private const int MBIG = 2147483647;
        private const int MSEED = 0x9a4ec86;
        private static int inext;
        private static int inextp;

        // Constructors
        public RandomEx()
        {
        }

        // Static Methods
        public static void InitState(int seed)
        {
            // Math.Abs(int.MinValue) throws OverflowException, so that one seed is mapped to MBIG
            // first.
            int absSeed = (seed == int.MinValue) ? MBIG : Math.Abs(seed);
            int previous = MSEED - absSeed;
            _seedArray[55] = previous;
            int current = 1;
            for (int i = 1; i < 55; i++)
            {
                // Because 21 and 55 share no factor, index visits each of slots 1 to 54 exactly
                // once; slot 0 is never read or written.
                int index = (21 * i) % 55;
                _seedArray[index] = current;
                current = previous - current;
                if (current < 0)
                {
                    current += MBIG;
                }
                previous = _seedArray[index];
            }
            // Four passes subtract, from each slot, the slot 31 places ahead (wrapping within
            // 1..55), keeping every value in [0, MBIG).
            for (int j = 1; j < 5; j++)
            {
                for (int k = 1; k < 56; k++)
                {
                    _seedArray[k] -= _seedArray[1 + ((k + 30) % 55)];
                    if (_seedArray[k] < 0)
                    {
                        _seedArray[k] += MBIG;
                    }
                }
            }
            inext = 0;
            // The cursors start 21 apart, and InternalSample increments them before reading, so
            // the first draw uses slots 1 and 22.
            inextp = 21;
        }

        protected static double Sample()
        {
            // The factor is 1/MBIG, so draws in [0, MBIG - 1] become doubles in [0, 1).
            return (InternalSample() * 4.6566128752457969E-10);
        }

        private static int InternalSample()
        {
            int loc = inext;
            int locp = inextp;
            if(++loc >= 56)
            {
                loc = 1;
            }
            if(++locp >= 56)
            {
                locp = 1;
            }

            // Both slots lie in [0, MBIG), so the difference lies in (-MBIG, MBIG); adding MBIG to
            // a negative result brings it back into [0, MBIG).
            int iResult = _seedArray[loc] - _seedArray[locp];

            if(iResult == MBIG)
            {
                iResult--;
            }

            if(iResult < 0)
            {
                iResult +=MBIG;
            }

            // Storing the result is what advances the sequence, because later draws read this
            // slot.
            _seedArray[loc] = iResult;

            inext = loc;

            inextp = locp;

            return iResult;
        }


        /// <summary>
        /// Returns minValue up to but not including maxValue; equal bounds give minValue. Example:
        /// Range(3, 7) with Sample() = 0.6 gives (int)(0.6 * 4) + 3 = 5. If minValue &gt; maxValue
        /// the error is only logged and the negative range is still used.
        /// </summary>
        public static int Range(int minValue, int maxValue)
        {
            if (minValue > maxValue)
            {
                Debug.LogError(string.Format("minvalue:{0} > maxvalue:{1}", minValue, maxValue));
            }

            // Held as a long so that Range(int.MinValue, int.MaxValue) yields 4294967295 instead
            // of overflowing.
            long range =  (long)maxValue - minValue;



            if (range <= MBIG)
            {
                //Sample() 是区间为0 ~ 1的double型 值
                return (int)(Sample() * range) + minValue;
            }

            



            return (int)((long)(GetSampleForLargeRange() * range) + minValue);
            

        }

        /// <summary>
        /// Negates one draw when a second draw is even, giving [-(MBIG - 1), MBIG - 1]. Adding
        /// 2147483646 and dividing by 4294967293 maps that to [0, 1). Each call consumes two draws.
        /// </summary>
        private static double GetSampleForLargeRange()
        {
            int result = InternalSample();
            if (InternalSample() % 2 == 0)
            {
                result = -result;
            }
            double sample = result;
            sample += 2147483646.0;
            sample /= 4294967293.0;
            return sample;
        }
    }




}
