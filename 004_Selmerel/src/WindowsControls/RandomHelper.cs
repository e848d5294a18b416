/*
 * Produces random values from one static Random shared by all its methods.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.WindowsControls {
    public static class RandomHelper {
        private readonly static Random randomSeed = new Random();
        
        public static string RandomString(int size, bool lowerCase)
        {
            var builder = new System.Text.StringBuilder(size);
            int off = lowerCase ? 'a' : 'A';
            for (int i = 0; i < size; i++)
            {
                // NextDouble is below 1, so each character is one of the 26 letters from off; 0.5
                // gives 13 + 'a', which is 'n'.
                builder.Append((char)(26 * randomSeed.NextDouble() + off));
            }
        
            return builder.ToString();
        }
        
        public static int RandomNumber(int Minimal,int Maximal)
        {
            // Maximal is exclusive; a Minimal greater than Maximal throws
            // ArgumentOutOfRangeException.
            return randomSeed.Next(Minimal,Maximal);
        }
        
        public static bool RandomBool()
        {
            // Exactly 0.5 yields false.
            return randomSeed.NextDouble()>0.5;
        }

        public static System.Drawing.Color RandomColor()
        {
            // Next(256) gives 0 to 255 per channel; alpha is fully opaque.
            return System.Drawing.Color.FromArgb(randomSeed.Next(256), randomSeed.Next(256), randomSeed.Next(256));
        }
    }
}
