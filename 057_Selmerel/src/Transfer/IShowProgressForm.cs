/*
 * Drives a progress display: update its text, mark it done, or cancel.
 */
namespace Selmerel.Transfer
{
	public interface IShowProgressForm
	{
		void SetLoadingText(string text);

		void SetDone();

		void Cancel();
	}
}
