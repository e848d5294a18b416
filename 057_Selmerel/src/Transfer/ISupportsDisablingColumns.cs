using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Can be implemented by custom fieldpropertyeditors to disable individual columns.
    /// </summary>
    public interface ISupportsDisablingColumns
	{
		/// <summary>
		/// Field properties shown disabled in the editor.
		/// </summary>
		FieldPropertyTypes[] DisabledFieldProperties { get; }

		/// <summary>
		/// When true, field edit commands are turned off.
		/// </summary>
		bool DisableEditCommands { get; }
	}
}
