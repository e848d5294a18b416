/*
 * Static rule-language math functions: powers, logarithms, roots, min/max, absolute value,
 * rounding, floor/ceiling and a random real, each tagged with attributes that give its
 * description, category and parameter text. Every function takes and returns nullable values. Most
 * return null when an input is null, and many catch any exception and turn it into null, including
 * the one thrown by reading .Value of a null input. The only shared state is one Random instance,
 * used by RandomInt and, through it, by RandomReal.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Data.Common;

namespace Selmerel.Functions
{
	[RuleFunctionClass]
	public static class MathFunctions
	{

		#region Trigometric / Power
		[Function("Finds the value for the power of given number")]
		[Category("Math")]
		[Parameter("baseValue", "base value of the expression.")]
		[Parameter("powerValue", "power value of the expression.")]
		public static double? Power(double? baseValue, double? powerValue)
		{
			// Math.Pow returns NaN rather than throwing in cases such as a negative base with a
			// fractional power, so Power(-8, 1.0/3) gives NaN, not -2.
			if (baseValue != null && powerValue != null)
				return Math.Pow(baseValue.Value, powerValue.Value);
			// A null base or power gives null, as Pow below does for any null input.
			return null;
		}

		[Function("Finds the natural logarithm of a number")]
		[Category("Math")]
		[Parameter("number", "Number for which the natural logarithm value will be returned.")]
		public static double? NaturalLog(double? number)
		{
			try
			{
				// A null number makes number.Value throw here. That exception, the thrown
				// zero-or-negative error and any other exception all end in the catch, which
				// discards the message, so NaturalLog(0), NaturalLog(-2) and NaturalLog(null) each
				// return null, while NaturalLog(1) returns 0.
				if (number.Value <= 0)
					throw new Exception(Localizable.Messages.LessThanZeroNotAllowed.Text);
				return Math.Log(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Finds the exponential of a number")]
		[Category("Math")]
		[Parameter("number", "Number for which the exponential value will be returned.")]
		public static double? Exponential(double? number)
		{
			// Math.Exp overflows to positive infinity for large inputs instead of throwing, so
			// Exponential(1000) gives infinity and this method has no catch.
			if (number == null)
				return number;
			return Math.Exp(number.Value);
		}

		[Function("Finds the Square root of a number")]
		[Category("Math")]
		[Parameter("number", "Number, of which the Square root will be returned.")]
		public static double? SquareRoot(double? number)
		{
			 
			try
			{
				// Comparing a null nullable with 0 is false, so a null input passes this check and
				// fails at number.Value instead; both paths write the message to the console and
				// return null.
				if (number < 0)
				{
					throw new Exception(Localizable.Messages.NegativeInputsNotAllowedImaginaryNumber.Text);
				}
				return Math.Sqrt(number.Value);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return null;
			}
		}

		[Function("Finds the Square of a number")]
		[Category("Math")]
		[Parameter("number", "Number for which the Squared value will be returned.")]
		public static double? Square(double? number)
		{
			if (number == null) return number;
			return Math.Pow(number.Value, 2);
		}

		[Function("Finds the root of number to the power of n")]
		[Category("Math")]
		[Parameter("number","Number, for which the root is to be found out.")]
		[Parameter("PowerN", "Number, which is the value of root.")]
		public static double? NthRoot(double? number, double? powerN)
		{
			try
			{
				// A null number or powerN throws at .Value and returns null through the catch. The
				// root is taken as number raised to 1/powerN, so NthRoot(27, 3) is 27^(1/3),
				// approximately 3.
				if (number.Value < 0)
                {
					throw new Exception(Localizable.Messages.NegativeInputsNotAllowedImaginaryNumber.Text);
				}

				return Math.Pow(number.Value, 1 / powerN.Value);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return null;
			}
		}

		#endregion

		#region Min / Max

		[Function("Returns minimum of two integer")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static long? Min(long? first, long? second)
		{
			// Min yields null if either side is null, unlike Max, which returns the non-null side:
			// Min(null, 5) is null but Max(null, 5) is 5.
			if (first == null)
				return null;
			if (second == null)
				return null;

			if (first < second)
				return first;
			return second;
		}

		[Function("Returns minimum of two real numbers")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static double? Min(double? first, double? second)
		{
			if (first == null)
				return null;
			if (second == null)
				return null;

			// A comparison involving NaN is false, so the second argument is returned: Min(NaN, 3)
			// gives 3 while Min(3, NaN) gives NaN.
			if (first < second)
				return first;
			return second;
		}

		[Function("Returns minimum of two decimal numbers")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static decimal? Min(decimal? first, decimal? second)
		{
			if (first == null)
				return null;
			if (second == null)
				return null;

			if (first < second)
				return first;
			return second;
		}

		[Function("Returns minimum of two date values")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static DateTime? Min(DateTime? first, DateTime? second)
		{
			if (first == null)
				return null;
			if (second == null)
				return null;

			if (first < second)
				return first;
			return second;
		}

		[Function("Returns maximum of two integer")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static long? Max(long? first, long? second)
		{
			// A null side is skipped; only when both are null does the result (the second
			// argument) come back null.
			if (first == null)
				return second;
			if (second == null)
				return first;

			if (first > second)
				return first;
			return second;
		}

		[Function("Returns maximum of two real numbers")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static double? Max(double? first, double? second)
		{
			if (first == null)
				return second;
			if (second == null)
				return first;

			// As in Min, a false comparison picks second, so Max(NaN, 3) gives 3 and Max(3, NaN)
			// gives NaN.
			if (first > second)
				return first;
			return second;
		}

		[Function("Returns maximum of two decimal numbers")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static decimal? Max(decimal? first, decimal? second)
		{
			if (first == null)
				return second;
			if (second == null)
				return first;

			if (first > second)
				return first;
			return second;
		}

		[Function("Returns maximum of two date values")]
		[Category("Math")]
		[Parameter("first", "First value")]
		[Parameter("second", "Second value")]
		public static DateTime? Max(DateTime? first, DateTime? second)
		{
			if (first == null)
				return second;
			if (second == null)
				return first;

			if (first > second)
				return first;

			return second;
		}

		#endregion

		#region Rounding
		[Function("Returns the absolute value for the given number.")]
		[Category("Math")]
		[Parameter("number", "Number for which the absolute value will be returned.")]
		public static double? Abs(double? number)
		{
			if (number == null)
				return number;
			return Math.Abs(number.Value);
		}

		[Function("Returns the absolute value for the given number.")]
		[Category("Math")]
		[Parameter("number", "Number for which the absolute value will be returned.")]
		public static decimal? Abs(decimal? number)
		{
			if (number == null)
				return number;
			return Math.Abs(number.Value);
		}

		[Function("Rounds a given number.")]
		[Category("Math")]
		[Parameter("number", "Number for which the rounded value will be returned.")]
		public static double? Round(double? number)
		{
			try
			{
				if (number == null)
					return number;
				// Math.Round without a mode sends midpoints to the nearest even value, so 2.5
				// becomes 2 and 3.5 becomes 4.
				return Math.Round(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Rounds a given number.")]
		[Category("Math")]
		[Parameter("number", "Number for which the rounded value will be returned.")]
		public static decimal? Round(decimal? number)
		{
			try
			{
				if (number == null)
					return number;
				// Decimal rounding also sends midpoints to the even neighbour: 0.5m gives 0 and
				// 1.5m gives 2.
				return Math.Round(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Rounds a given number to the specified number of decimal places.")]
		[Category("Math")]
		[Parameter("number", "Number for which the rounded value will be returned.")]
		public static double? Round(double? number, long? decimals)
		{
			try
			{
				if (number == null)
					return number;
				// A null decimals throws at .Value, and a digit count outside 0 to 15, which
				// Math.Round rejects for double, throws too; both return null. Round(1.2345, 2)
				// gives 1.23.
				return Math.Round(number.Value, (int)decimals.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Rounds a given number to the specified number of decimal places.")]
		[Category("Math")]
		[Parameter("number", "Number for which the rounded value will be returned.")]
		public static decimal? Round(decimal? number, long? decimals)
		{
			try
			{
				if (number == null)
					return number;
				// Decimal accepts 0 to 28 digits; outside that range, or with null decimals, the
				// catch returns null. Round(2.125m, 2) gives 2.12 by the same to-even rule.
				return Math.Round(number.Value, (int)decimals.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// A single generator shared by RandomInt and RandomReal and created once by the static
		/// initializer, so successive calls continue one sequence instead of reseeding.
		/// </summary>
		private readonly static Random randomSeed = new Random();

		[Function("Generates a random number")]
		[Category("Math")]
		[Parameter("min", "Minimum number to return")]
		[Parameter("max", "Maximum number to return")]
		public static double? RandomReal(int? min, int? max)
		{
			try
			{
				// The integer part comes from RandomInt, whose upper bound is exclusive, and
				// NextDouble adds a fraction in [0, 1), so the sum lies in [min, max); Min then
				// caps it at max. With min = max = 3, Next returns 3, adding 0.4 gives 3.4, and
				// the cap returns 3. A null min or max throws at .Value, and min > max makes Next
				// throw; both return null.
				return Min(RandomInt(min.Value, max.Value) + randomSeed.NextDouble(), max == null ? null : max.Value + 0.0);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static long RandomInt(long min, long max)
		{
			// Both bounds are cast to int before Next. The result is at least min and below max,
			// or exactly min when the two are equal; min > max throws and is not caught here.
			return randomSeed.Next((int)min, (int)max);
		}

		[Function("Rounds the largest integer equal to or less than the number specified")]
		[Category("Math")]
		[Parameter("number", "Number for which the floor value will be returned.")]
		public static double? Floor(double? number)
		{
			try
			{
				if (number == null)
					return number;

				// Floor moves toward negative infinity: Floor(-2.5) is -3 and Floor(2.5) is 2.
				return Math.Floor(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Rounds the largest integer equal to or less than the number specified")]
		[Category("Math")]
		[Parameter("number", "Number for which the floor value will be returned.")]
		public static decimal? Floor(decimal? number)
		{
			try
			{
				if (number == null)
					return number;

				return Math.Floor(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Returns the smallest integer greater than or equal to the number specified")]
		[Category("Math")]
		[Parameter("number", "Number for which the ceiling value will be returned.")]
		public static double? Ceiling(double? number)
		{
			try
			{
				if (number == null)
					return number;

				// Ceiling moves toward positive infinity: Ceiling(-2.5) is -2 and Ceiling(2.1) is
				// 3.
				return Math.Ceiling(number.Value);
			}
			catch (Exception)
			{
				return null;
			}
		}

		[Function("Returns the smallest integer greater than or equal to the number specified")]
		[Category("Math")]
		[Parameter("number", "Number for which the ceiling value will be returned.")]
		public static decimal? Ceiling(decimal? number)
		{
			try 
			{ 
				if (number == null)
					return number;

				return Math.Ceiling(number.Value);
			}
			catch (Exception)
			{ 
				return null;
			}
		}

		[Function("Returns base raised to power exponent.")]
		[Category("Math")]
		[Parameter("base", "Base value.")]
		[Parameter("exponent", "Exponent value.")]
		public static double? Pow(double? @base, double? exponent)
		{
            try
            {
                // Gives the same result as Power, but any exception from the body is also caught
                // and turned into null.
                if (@base == null || exponent == null)
                    return null;

                return Math.Pow(@base.Value, exponent.Value);
            }
            catch (Exception)
            {
                return null;
            }
        }

		#endregion
	}
}
