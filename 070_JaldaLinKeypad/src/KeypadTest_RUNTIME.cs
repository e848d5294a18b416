/*
 * Tests RUNTIME commands, where a light selection or ALL comes before RUNTIME and a numeric value
 * comes after it. The value becomes the second argument and is checked with AssertRuntimeArgument,
 * not as a list of lights.
 */
using System;

namespace JaldaLin.Keypad
{
	public class KeypadTest_RUNTIME
	{
		public static void Test_1_Argument_Argument ()
		{
			Console.WriteLine ("Test_1_Argument_Argument");
			var command = KeypadTest.CreateCommand (
				Token.Digit_4, Token.Plus, Token.Digit_5, Token.Plus, Token.Digit_8, 
				Token.RUNTIME,
				Token.Digit_9,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_1_Argument_Argument");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			// The source keeps the three Plus-selected lights 4, 5 and 8.
			KeypadTest.TestArgument (sourceArgument, null, 3, 4, 5, 8);
			KeypadTest.AssertRuntimeArgument (targetArgument, 9);
		}

		public static void Test_2_All_Argument ()
		{
			Console.WriteLine ("Test_2_All_Argument");
			var command = KeypadTest.CreateCommand (
				Token.ALL, Token.RUNTIME, Token.Digit_5, Token.Digit_0,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_2_All_Argument");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			// Digits 5 and 0 join into the single value 50.
			KeypadTest.AssertRuntimeArgument (targetArgument, 50);
		}
	}
}
