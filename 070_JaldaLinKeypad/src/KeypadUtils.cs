/*
 * Console helpers that print debug output inside banner lines: a context heading, an argument's
 * operations one per line, or a list of lights.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JaldaLin.Keypad
{
	public static class KeypadUtils
	{
		/// <summary>
		/// When no name is passed, CallerMemberName fills context with the name of the calling
		/// method; the tests pass their own names.
		/// </summary>
		public static void DumpContext([CallerMemberName] string context = null)
		{
			Console.WriteLine (">>>>>>>> " + context + " >>>>>>>>>");
		}

		public static void DumpArgument (string name, Argument argument)
		{
			Console.WriteLine (">>>>>> Argument:" + name + " >>>>>>>>>>");
			if (argument == null) {
				Console.WriteLine ("<<NULL>>");
			} else {
				foreach (var op in argument.Operations) {
					Console.WriteLine (op);
				}
			}
			Console.WriteLine ("<<<<<< Argument:" + name + " <<<<<<<<<<");
		}

		public static void DumpLights (string name, List<KeypadLight> lights)
		{
			Console.WriteLine (">>>>>>> "+name+": >>>>>>>>>>");
			foreach (var light in lights) {
				Console.WriteLine (string.Format ("Light: {0}", light));
			}
			Console.WriteLine ("<<<<<<<<<<<<<<<<<<<<<<<<<<<");
		}
	}
}
