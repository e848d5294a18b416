/*
 * Reads and writes a text box's string value through a get method and a set method.
 */
namespace Selmerel.UserInterface.Interfaces.Commands
{
	public interface ITextBoxCommandControlValue
	{
		string GetTextBoxControlValue();

		void SetTextBoxControlValue(string textValue);
	}
}
