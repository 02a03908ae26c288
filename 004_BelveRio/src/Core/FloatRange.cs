using System;
using Microsoft.Xna.Framework;

namespace BelveRio.Core
{
    /// <summary>
    /// Struct to contain a float range
    /// </summary>
    public struct FloatRange
    {
        /// <summary>
        /// minimum value
        /// </summary>
        public float Min;

        /// <summary>
        /// maximum value
        /// </summary>
        public float Max;


        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public FloatRange( float min, float max)
        {
            this.Min = min;
            this.Max = max;
        }


        /// <summary>
        /// Expects "min max" separated by single spaces; extra spaces make the count differ and
        /// give a zero range.
        /// </summary>
        public static FloatRange Parse(string s)
        {
            string[] c = s.Split(' ');
            if (c.Length == 2) return new FloatRange(float.Parse(c[0]), float.Parse(c[1]));
            return new FloatRange();
        }

        public override string ToString()
        {
            // Writes the same "min max" form that Parse reads, e.g. "0.5 0.7".
            return string.Format("{0} {1}", Min, Max);
        }
    }
}
