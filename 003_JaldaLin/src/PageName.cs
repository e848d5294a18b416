using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace JaldaLin {
	/// <summary>
	/// Page index written as dotted digits, e.g. "2.1", used to place new pages between existing
	/// ones.
	/// </summary>
	public class PageName {
		const string PREFIX = "Page";

		public readonly List<int> Data;

		public static string FormatName(string index) {
			return PREFIX + " " + index;
		}


		public static string ParseName(string name) {
			// Accepts "Page 3" or "Page 3.1.2"; anything else returns null.
			string pattern = "^" + PREFIX + " (?<index>\\d+(\\.\\d+){0,})$";
			var match = Regex.Match(name, pattern);
			if (!match.Success)
				return null;

			return match.Groups["index"].Value;
		}


		public int Exp {
			get {
				//exponent 
				return Data.Count;
			}
		}


		/// <summary>
		/// Treats each digit as base 10^Exp; for example Exp 2 gives 100.
		/// </summary>
		public int System {
			get {
				//numeric system
				return (int)Math.Pow(10, Exp);
			}
		}


		/// <summary>
		/// Pads with trailing zeros up to exp so two names compare in the same system; "1" padded
		/// to exp 2 becomes 1.0.
		/// </summary>
		public PageName(PageName other, int exp) {
			int padding = exp - other.Exp;
			if (padding < 0)
				Debugger.Break();
			Data = new List<int>(other.Data);
			for (int i = 0; i < padding; ++i)
				Data.Add(0);
		}


		public PageName(string index) {
			string[] split = index.Split('.');
			Data = split.Select(s => int.Parse(s)).ToList();
		}


		public void Extend(int value) {
			Data.Add(value);
		}


		/// <summary>
		/// Drops trailing zeros, so 2.1.0 becomes 2.1 and 3.0 becomes 3.
		/// </summary>
		public void Compress() {
			int compressedExp = Exp;
			for (int i = Exp - 1; i >= 0; --i) {
				var v = Data[i];
				if (v != 0)
					break;
				compressedExp = i;
			}

			var trimmed = Data.GetRange(0, compressedExp);
			Data.Clear();
			Data.AddRange(trimmed);

		}


		public void Increment(int index) {
			if (index >= Exp) {
				Debugger.Break();
				return;
			}

			//reset lower digits are needed to leave space for sub-pages breaks
			Data[index] += 1;
			for (int i = index + 1; i < Exp; ++i)
				Data[i] = 0;
		}


		/// <summary>
		/// Example with Exp 2: 1.5 gives 5 + 1*100 = 105.
		/// </summary>
		public long GetLong() {
			long total = 0;
			long order = 1;
			//all the values in the same numeric system for comparison
			for (int i = Exp - 1; i >= 0; --i) {
				var v = Data[i]; // 0-9
				total += v * order;
				order *= System;
			}

			return total;
		}

		public string GetIndex() {
			return string.Join(".", Data);
		}

		/// <summary>
		/// Uses prev/next when possible. With only prev, prev itself is incremented and returned.
		/// Otherwise the name falls back to index+1.
		/// </summary>
		public static PageName Generate(int index, PageName prev, PageName next) {
			//NOTE: It is possible that there is no in-between page,
			//in this case we must crete a new page and link it to the existing
			//by increasing a digit, which will create a sub-page

			PageName name = null;
			if ((prev != null) && (next != null)) {
				name = Generate(prev, next);
			} else if (prev != null) {
				//no next page => this page becomes the new last in the project
				prev.Increment(0);
				name = prev;
			}

			if (name == null) {
				name = new PageName(string.Format("{0}", index + 1));
			}

			return name;
		}


		public static PageName Generate(PageName prev, PageName next) {
			//support multiple numeric systems
			int exp = Math.Max(prev.Exp, next.Exp);
			prev = new PageName(prev, exp);
			next = new PageName(next, exp);

			int system = prev.System;
			var valPrev = prev.GetLong();
			var valNext = next.GetLong();
			var valDiff = valNext - valPrev;

			// A next that sorts before prev yields null, and the caller falls back to index+1.
			if (valDiff < 0)
				return null;
			if (valDiff <= 1) {
				//will need to increase the exponent to create a page in-between
				//0 1 becomes 0.0 0.1 becomes 0.0.1
				//0 0 => 0.0 0.0.0
				if (valDiff == 0) {
					prev.Extend(0);
					next.Extend(0);
				}

				prev.Extend(1);
				next.Extend(0);
				return prev;
			}

			//we able to generate page in-betwen the prev/next pair
			//all the pages have the same exponent form thsi point
			bool success = false;
			// Increments the lowest digit whose step still fits below valDiff.
			for (int i = exp - 1; i >= 0; --i) {
				int val = exp - i;
				if ((int)Math.Pow(system, val) > valDiff) {
					prev.Increment(i);
					success = true;
					break;
				}
			}

			//should never happen,
			if (!success) {
				Debugger.Break();
			}

			return prev;
		}
	}
}
