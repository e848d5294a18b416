/*
 * Language operation carrying the completion items to show; the auto-complete manager ignores one
 * whose list is empty.
 */
using System.Collections.Generic;
using Selmerel.RulesEngine.Parser_Files.ParserAutoComplete;

namespace Selmerel.WindowsControls
{
	public class CompletionOperation : ILanguageOperation
	{
		public readonly List<CompletionOperationItem> Items = new List<CompletionOperationItem>();
	}
}
