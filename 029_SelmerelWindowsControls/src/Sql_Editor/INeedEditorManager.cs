/*
 * Contract for an object that gets and sets a LanguageEditorManagerWPF.
 */
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls.Sql_Editor
{
	public interface INeedEditorManager
	{
		LanguageEditorManagerWPF EditorManager { get; set; }
	}
}
