/*
 * Maps a value linearly from one numeric range onto another.
 */
using UnityEngine;

namespace VelveZo
{
	public static class Range
	{
        // Convert a number from one range to another
        // http://stackoverflow.com/questions/929103/convert-a-number-range-to-another-range-maintaining-ratio		
        public static float Convert(
            float oldValue, 
            float oldMin, 
            float oldMax, 
            float newMin, 
            float newMax)
        {
            float oldRange = (oldMax - oldMin);
            float newRange = (newMax - newMin);
            // For example, 5 from 0–10 into 100–200 gives 5·100/10 + 100 = 150. Results are not
            // clamped, so 15 gives 250. Equal oldMin and oldMax divide by zero.
            float newValue = (((oldValue - oldMin) * newRange) / oldRange) + newMin;
            return newValue;
        }
	}
}
