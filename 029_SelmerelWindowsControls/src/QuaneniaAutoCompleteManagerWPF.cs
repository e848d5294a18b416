/*
 * Applies language operations to the editor. Each operation except NullOperation gets a newly
 * created invoker, chosen by the operation's runtime type, and is passed to it unless that invoker
 * reports it has already been invoked.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.WindowsControls
{
	public class QuaneniaAutoCompleteManagerWPF : IAutoCompleteManager
	{
		private readonly LanguageEditorManagerWPF Manager;

		public QuaneniaAutoCompleteManagerWPF(LanguageEditorManagerWPF manager)
		{
			Manager = manager;
		}

		public void Perform(IEnumerable<ILanguageOperation> operations)
		{
			var operationsList = operations.Where(operation => !(operation is NullOperation));

			foreach (var operation in operationsList)
			{
				var operationInvoker = GetInvoker(operation);

				if (operationInvoker.IsInvoked())
					continue;

				operationInvoker.Invoke(operation);
			}
		}

		/// <summary>
		/// A completion with no items, and any unlisted operation type such as
		/// HideParameterInfoOperation, gets the null invoker, so no exception is raised for them.
		/// </summary>
		private QuaneniaOperationInvoker GetInvoker(ILanguageOperation operation)
		{
			QuaneniaOperationInvoker result;

			switch (operation)
			{
				case CompletionOperation completionOperation:
					result = completionOperation.Items.Any()
						? new QuaneniaCompletionOperationInvoker(Manager)
						: new NullLanguageOperationInvoker(Manager);
					break;

				case QuickInfoOperation _:
					result = new QuaneniaQuickInfoOperationInvoker(Manager);
					break;

				case ClearSessionsOperation _:
					result = new QuaneniaClearSessionsOperationInvoker(Manager);
					break;

				case OpenParameterInfoOperation _:
					result = new ParameterInfoOperationInvoker(Manager);
					break;

				default:
					result = new NullLanguageOperationInvoker(Manager);
					break;
			}

			return result;
		}
	}
}
