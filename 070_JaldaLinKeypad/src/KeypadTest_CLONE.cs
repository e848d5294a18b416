/*
 * Checks how CLONE commands parse by feeding key sequences through KeypadTest.CreateCommand and
 * inspecting the arguments it returns. In each test here, the source lights are keyed before CLONE
 * and the destination after it, so Arguments[0] is the source and Arguments[1] the destination.
 */
using System;

namespace JaldaLin.Keypad
{
	public class KeypadTest_CLONE
	{
		public static void Test_1_Single_To_Multiple ()
		{
			Console.WriteLine ("Test_1_Single_To_Multiple");
			var command = KeypadTest.CreateCommand (
				Token.Digit_1, Token.CLONE, Token.Digit_3, Token.Through, Token.Digit_6,
				Token.ENTER
			);
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			KeypadTest.TestArgument (sourceArgument, null, 1, 1);
			// The range 3 through 6 is expected to give three lights, 3, 4 and 5, because fixture
			// 6 never shows up in these tests' expected lists.
			KeypadTest.TestArgument (targetArgument, null, 3, 3, 4, 5);
		}

		public static void Test_2_To_FREE ()
		{
			Console.WriteLine ("Test_2_To_FREE");
			var command = KeypadTest.CreateCommand (
				Token.Digit_3, Token.CLONE, Token.FREE,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_2_To_FREE");
			var sourceArgument = command.Arguments [0];
			KeypadTest.AssertArgumentOperations (command.Arguments[1],1);
			KeypadTest.TestArgument (sourceArgument, null, 1, 3);
			KeypadTest.TestSourceFitFree (sourceArgument);
		}

		public static void Test_3_To_NEW ()
		{
			Console.WriteLine ("Test_3_To_NEW");
			var command = KeypadTest.CreateCommand (
				Token.Digit_3, Token.CLONE, Token.NEW,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_3_To_NEW");
			var sourceArgument = command.Arguments [0];
			KeypadTest.AssertArgumentOperations (command.Arguments[1],1);
			KeypadTest.TestSourceFitNew (sourceArgument);
		}
	}
}
