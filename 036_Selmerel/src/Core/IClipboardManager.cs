/*
 * Stores and reads clipboard data keyed by a format string, sets plain text and clears the
 * clipboard.
 */
namespace Selmerel.Core
{
	public interface IClipboardManager
	{
		object GetData(string format);

		bool IsPresent(string format);

		void SetData(string format, object data);

		void SetText(string text);

		void Clear();
	}
}
