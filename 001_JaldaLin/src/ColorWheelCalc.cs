/*
 * Maps an angle in degrees on the color wheel to one of eight fixed colors. It mirrors the angle,
 * converts it to radians and finds the arc between consecutive boundaries that contains it.
 */
using System;

namespace JaldaLin
{
    public static class ColorWheelCalc
    {
        /// <summary>
        /// Boundaries in radians, in ascending order except between the first and second, where the
        /// arc wraps past zero; entry i and entry i+1 bound color i.
        /// </summary>
        private static readonly double[] _angles =
            { 6.021385919380437, 0.2617993877991494, 0.7853981633974483, 1.3089969389957472, 2.6179938779914944, 3.6651914291880923, 4.4505895925855405, 4.974188368183839 };

        private static readonly TrueColor[] _values =
        {
            TrueColorFactory.RED,
            TrueColorFactory.ORANGE,
            TrueColorFactory.YELLOW,
            TrueColorFactory.GREEN,
            TrueColorFactory.CYAN,
            TrueColorFactory.BLUE,
            TrueColorFactory.VIOLET,
            TrueColorFactory.PINK,
        };

        /// <summary>
        /// Example: 90 becomes 270, which is 4.712 radians. That lies between entries 6 and 7, so
        /// VIOLET is returned.
        /// </summary>
        public static TrueColor GetColorByAngle(double angle)
        {
            // Reverses the direction of travel; an input above 360 goes negative and is brought
            // back by adding 360.
            angle = 360 - angle;

            if (angle < 0)
                angle += 360;

            var index = GetColorIndexByAngle(angle / 180.0 * Math.PI);
            return _values[index];
        }

        private static int GetColorIndexByAngle(double angle)
        {
            for (var index = 0; index < _angles.Length; index++)
            {
                var nextIndex = index + 1;
                if (nextIndex >= _angles.Length)
                    nextIndex = 0;

                if (_angles[index] < _angles[nextIndex])
                {
                    if (angle > _angles[index] && angle < _angles[nextIndex])
                        return index;
                }
                else
                {
                    // The wrapping arc matches angles above its start or below its end.
                    if (angle > _angles[index] || angle < _angles[nextIndex])
                        return index;
                }
            }

            // An angle exactly on a boundary matches no open interval and falls back to the last
            // color.
            return _angles.Length - 1;
        }
    }
}
