/*
 * Holds a Vector3 min and max, written by ToString and read by Parse as six space-separated
 * floats, min X Y Z then max X Y Z.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core
{
    /// <summary>
    /// Struct to hold a vector3 range
    /// </summary>
    public struct Vector3Range
    {
        /// <summary>
        /// Min
        /// </summary>
        public Vector3 Min;
        /// <summary>
        /// Max
        /// </summary>
        public Vector3 Max;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public Vector3Range(Vector3 min, Vector3 max)
        {
            this.Min = min;
            this.Max = max;
        }

        public static Vector3Range Parse(string s)
        {
            string[] c = s.Split(' ');

            // For "0 1.2 0 1 -1.6 0.48", Min is (0, 1.2, 0) and Max is (1, -1.6, 0.48); any other
            // token count, such as from doubled spaces, yields the zero range below.
            if (c.Length == 6) return new Vector3Range(new Vector3(float.Parse(c[0]), float.Parse(c[1]), float.Parse(c[2])), new Vector3(float.Parse(c[3]), float.Parse(c[4]), float.Parse(c[5])));

            return new Vector3Range();
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4} {5}", Min.X, Min.Y, Min.Z, Max.X, Max.Y, Max.Z);
        }
    }
}
