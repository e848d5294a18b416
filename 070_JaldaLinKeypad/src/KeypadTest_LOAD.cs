/*
 * Checks how LOAD commands parse. Here the LOAD key comes first and the light numbers follow,
 * unlike the SELECT-style tests, where the numbers come before the command word. The first three
 * tests check a single argument. The last two check that TO splits the keys into a source argument
 * and a destination argument.
 */
using System;

namespace JaldaLin.Keypad
{
	public class KeypadTest_LOAD
	{
		public static void Test_1_Specific_Lights ()
		{
			Console.WriteLine ("Test_1_Specific_Lights");
			var command = 
				KeypadTest.CreateCommand (Token.LOAD, Token.Digit_1, Token.Plus, Token.Digit_3, Token.ENTER);
			var argument = command.Arguments [0];
			// Plus picks only lights 1 and 3, so the expected count is 2.
			KeypadTest.TestArgument (argument, null, 2, 1, 3);
		}

		public static void Test_2_Range ()
		{
			Console.WriteLine ("Test_2_Range");
			var command =
				KeypadTest.CreateCommand (Token.LOAD, Token.Digit_4, Token.Through, Token.Digit_7, Token.ENTER);
			var argument = command.Arguments [0];
			KeypadTest.TestArgument (argument, null, 3, 4, 5, 7);
		}

		public static void Test_3_With_Exceptions ()
		{
			Console.WriteLine ("Test_3_With_Exceptions");
			var command =
				KeypadTest.CreateCommand (Token.LOAD, Token.Digit_2, Token.Through, Token.Digit_5, Token.Minus, Token.Digit_4, Token.ENTER);
			var argument = command.Arguments [0];
			// 2 through 5 gives 2, 3, 4 and 5, then Minus removes 4, which leaves three lights.
			KeypadTest.TestArgument (argument, null, 3, 2, 3, 5);
		}

		public static void Test_4_To_Free ()
		{
			Console.WriteLine ("Test_4_To_Free");
			var command =
				KeypadTest.CreateCommand (Token.LOAD, Token.Digit_2, Token.Through, Token.Digit_5, Token.TO, Token.FREE, Token.ENTER);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_4_To_Free");
			var sourceArgument = command.Arguments [0];
			KeypadTest.AssertArgumentOperations (command.Arguments[1],1);
			KeypadTest.TestSourceFitFree (sourceArgument);
		}

		public static void Test_5_TO_Specific_Targets ()
		{
			Console.WriteLine ("Test_5_TO_Specific_Targets");
			var command = KeypadTest.CreateCommand (
				Token.LOAD, Token.Digit_3, Token.TO, Token.Digit_1, Token.Digit_2,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_5_TO_Specific_Targets");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			KeypadTest.TestArgument (sourceArgument, null, 1, 3);
			// Digit keys in a row build one number, so 1 then 2 after TO form target 12, not two
			// separate targets.
			KeypadTest.TestArgument (targetArgument, null, 1, 12);
			KeypadTest.TestSourceFitTarget (sourceArgument, targetArgument);
		}
	}
}
