/*
 * Keeps angles in degrees within 0 to 360 and checks them against a range.
 */
using UnityEngine;

namespace VelveZo
{
    public static class Angle
    {
        // Return an angle ranging from 0 to 360 degrees, inclusive
        public static float Normalize(float angle)
        {
            // For example, 725 becomes 5, -30 becomes 330, and 360 stays 360.
            while(angle > 360)
            {
                angle -= 360;
            }
            while(angle < 0)
            {
                angle += 360;
            }
            return angle;
        }

        public static bool InRange(float angle, float min, float max)
        {
            angle = Normalize(angle);
            // min and max are compared as given, so a range crossing 0, such as 350 to 10, never
            // matches.
            return angle >= min && angle <= max;
        }
    }
}
