/*
 * Declares the shared keypad vocabulary: the button and keypad interfaces, the token and
 * parse-part enums, light states, operation and command kinds, and the executor contract that
 * commands are sent to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaldaLin.Keypad
{
	public interface IKeypad
	{
		Dictionary<Token, IKeypadButton> Tokens { get; }
	}

	public interface IKeypadButton
	{
		string Shortcut { get; set; }
		Token Token { get; set; }
		string Text{ get; set; }
		bool IsEnabled { get; set; }
	}

	public enum Token
	{
		None,
		LOAD,
		REPLACE,
		ALL,
		SELECT,
		STORE,
		CLONE,
		FREE,
		TO,
		TARGET,
		RUNTIME,
		NEW,
		Action_DELETE,
		/// <summary>
		/// Digits sit in groups of four with Plus, Through, Minus and the CLEAR and ENTER keys, so
		/// their numeric enum values do not follow digit order.
		/// </summary>
		Digit_7,
		Digit_8,
		Digit_9,
		Plus,
		Digit_4,
		Digit_5,
		Digit_6,
		Through,
		Digit_1,
		Digit_2,
		Digit_3,
		Minus,
		CLEAR,
		Digit_0,
		ENTER,
		Action_HELP,
		LAYER,
		PRESET
	}

	public enum Part
	{
		None,
		Argument,
		ALL,
		CLEAR,
		SELECT,
		STORE,
		LOAD,
		TO,
		FREE,
		NEW,
		CLONE,
		RUNTIME,
		REPLACE,
		ENTER
	}

	public enum State
	{
		New,
		Free,
		FixtureNumber,
	}

	public enum OperationType
	{
		Plus,
		Minus,
		Through,
		All,
		Free,
		New
	}

	public enum CommandType
	{
		None,
		Clear,
		Select,
		Store,
		Load,
		Clone,
		Runtime,
		Replace
	}

	public interface ICommandExecutor
	{
		void ExecuteSelect (List<KeypadLight> selection);
		void ExecuteClear ();
		void ExecuteStore (List<KeypadLight> selection, string name);
		/// <summary>
		/// Load is the only asynchronous member; the other members return nothing.
		/// </summary>
		Task ExecuteLoad (string name);
		void ExecuteRuntime (List<KeypadLight> selection, int value);
	}
}
