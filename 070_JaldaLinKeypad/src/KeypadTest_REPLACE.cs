/*
 * Checks how REPLACE parses: the source lights are keyed before REPLACE and the destination after
 * it, which is a single fixture, FREE or NEW. Each test first asserts that there are exactly two
 * arguments, source then target, before reading them.
 */
using System;

namespace JaldaLin.Keypad
{
	public class KeypadTest_REPLACE
	{
		public static void Test_1_Single ()
		{
			var command = KeypadTest.CreateCommand (
				Token.Digit_3, Token.REPLACE, Token.Digit_8, 
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_1_Single");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			KeypadTest.TestArgument (sourceArgument, null, 1, 3);
			KeypadTest.TestArgument (targetArgument, null, 1, 8);
			KeypadTest.AssertReplace (targetArgument);
		}

		public static void Test_2_Selection_To_FREE ()
		{
			Console.WriteLine ("Test_2_Selection_To_FREE");
			var command = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Through, Token.Digit_5, Token.REPLACE, Token.FREE,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_2_Selection_To_FREE");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			KeypadTest.TestSourceFitFree (sourceArgument);
			// FREE is parsed as a target argument with one operation rather than as a fixture
			// number, and the NEW test below expects the same shape.
			KeypadTest.AssertArgumentOperations (targetArgument,1);
		}

		public static void Test_3_Selection_To_NEW ()
		{
			Console.WriteLine ("Test_3_Selection_To_NEW");
			var command = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Through, Token.Digit_5, Token.REPLACE, Token.NEW,
				Token.ENTER
			);
			KeypadTest.Assert (command.Arguments.Count == 2,
				"command.Arguments.Count == 2", "Test_3_Selection_To_NEW");
			var sourceArgument = command.Arguments [0];
			var targetArgument = command.Arguments [1];
			KeypadTest.TestSourceFitNew (sourceArgument);
			KeypadTest.AssertArgumentOperations (targetArgument,1);
		}
	}
}
