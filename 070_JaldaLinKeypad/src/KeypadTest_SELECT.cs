/*
 * Tests the SELECT command. Each test parses a key sequence and compares the first argument with
 * an Argument built by hand from AddPlus, AddThrough and AddMinus, together with the fixture
 * numbers it should pick. The hand-built chains show the parsed shape: the first number becomes
 * Plus, THROUGH takes the number that follows it, and Minus takes the number after that. CLEAR
 * followed by SELECT produces a Clear command instead.
 */
using System;

namespace JaldaLin.Keypad
{
	public static class KeypadTest_SELECT
	{
		public static void Test_1 ()
		{
			KeypadUtils.DumpContext ("Test_1");
			var select = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Plus, Token.Digit_3, Token.Plus, Token.TARGET, Token.SELECT,
				Token.ENTER
			);
			KeypadTest.Assert (select.Arguments.Count == 1, "select.Arguments.Count == 1","Test_1");
			var target = "target1";
			KeypadTest.AssertTarget (target);
			var argument = select.Arguments [0];
			var expectedArgument = new Argument ()
				.AddPlus (1).AddPlus (3).AddPlus (target);

			// Lights 1 and 3 come from the typed numbers, and 7 and 8 are expected to come from
			// target1, giving four lights.
			KeypadTest.TestArgument (argument, expectedArgument, 4, 1, 3, 7, 8);
		}

		public static void Test_2_All_Except ()
		{
			KeypadUtils.DumpContext ("Test_2_All_Except");
			var select = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Through, Token.Digit_1, Token.Digit_0, Token.Minus, Token.Digit_4, Token.SELECT,
				Token.ENTER
			);
			var argument = select.Arguments [0];
			var expectedArgument = new Argument ()
				.AddPlus (1).AddThrough (10).AddMinus (4);
			KeypadTest.TestArgument (expectedArgument,argument, 7, 1, 2, 3, 5, 7, 8, 10);
		}

		public static void Test_3_Range_With_Exceptions ()
		{
			KeypadUtils.DumpContext ("Test_3_Range_With_Exceptions");
			var select = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Plus, Token.Digit_3, Token.Plus, Token.Digit_8,
				Token.Plus, Token.Digit_1, Token.Digit_0, Token.Through, Token.Digit_2, Token.Digit_0,
				Token.Minus, Token.Digit_1, Token.Digit_2, Token.SELECT,
				Token.ENTER
			);
			var argument = select.Arguments [0];
			var expectedArgument = new Argument ()
				.AddPlus (1).AddPlus (3).AddPlus (8).AddPlus (10).AddThrough (20).AddMinus (12);
			// Through starts from the last light selected, 10, not the highest one, so it adds 11
			// to 20. Minus then drops 12, which leaves 1, 3, 8 and ten lights from 10 to 20,
			// thirteen in all.
			KeypadTest.TestArgument (expectedArgument,argument, 13,1, 3, 8, 10, 11, 13, 14, 15, 16, 17, 18, 19, 20);
		}

		public static void Test_4_All_From_Number ()
		{
			KeypadUtils.DumpContext ("Test_4_All_From_Number");
			var select = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Digit_2, Token.Through, Token.Digit_2, Token.Digit_0, Token.SELECT,
				Token.ENTER
			);
			var argument = select.Arguments [0];
			var expectedArgument = new Argument ()
				.AddPlus (12).AddThrough (20);
			// Keys 1, 2 and 2, 0 join into 12 and 20, so the range covers 12 to 20 inclusive,
			// which is nine lights.
			KeypadTest.TestArgument (expectedArgument,argument, 9,12, 13, 14, 15, 16, 17, 18, 19, 20);
		}

		public static void Test_5_Clear ()
		{
			KeypadUtils.DumpContext ("Test_5_Clear");
			var command = KeypadTest.CreateCommand (
				Token.CLEAR, Token.SELECT,
				Token.ENTER
			);
			KeypadTest.Assert (command.Type == CommandType.Clear, "Command is not CLEAR", "Test_5_Clear");
		}
	}
}
