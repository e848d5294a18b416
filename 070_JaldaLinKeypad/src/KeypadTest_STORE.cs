/*
 * Runs STORE commands end to end. Each test parses the keys with CreateCommand, executes the
 * command through CommandExecutorHelper with a console executor, and then checks the light list
 * stored under the name store_test.
 */
namespace JaldaLin.Keypad
{
	public class KeypadTest_STORE
	{
		public static void Test_1_Argument ()
		{
			var storeName = "store_test";
			var command = KeypadTest.CreateCommand (
				Token.Digit_1, Token.Plus, Token.Digit_2, Token.Plus, Token.Digit_3, Token.STORE,
				Token.ENTER
			);
			// 1 + 2 + 3 parses into three Plus operations, one for each light.
			KeypadTest.AssertArgumentOperations (command.Arguments[0],3);
			CommandExecutorHelper.Execute (new CommandExecutorConsole (), command);
			KeypadTest.AssertStore (storeName, 3, 1, 2, 3);
		}

		public static void Test_2_All ()
		{
			var storeName = "store_test";
			var command = KeypadTest.CreateCommand (
				Token.ALL, Token.STORE,
				Token.ENTER
			);
			KeypadTest.AssertArgumentOperations (command.Arguments[0],1);
			CommandExecutorHelper.Execute (new CommandExecutorConsole (), command);
			// ALL stores every fixture in FixtureNumber state: eighteen lights, with 6 and 9
			// missing.
			KeypadTest.AssertStore (storeName, 18, 1, 2, 3, 4, 5, 7, 8, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20);
		}
	}
}
