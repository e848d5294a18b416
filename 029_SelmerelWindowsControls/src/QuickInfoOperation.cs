/*
 * Operation carrying quick-info content, set once at construction.
 */
namespace Selmerel.WindowsControls
{
	public class QuickInfoOperation : ILanguageOperation
	{
		public QuickInfoOperation(QuickInfoContent content)
		{
			Content = content;
		}

		public QuickInfoContent Content { get; }
	}
}
