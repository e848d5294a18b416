using System;

namespace Selmerel.WindowsControls.Sql_Editor
{
	/// <summary>
	/// Defines an object that hosts an editor and receives execution progress.
	/// </summary>
	public interface ISupportSyntaxEditor
	{
        EditorBaseWPF Editor { get; }

        /// <summary>
        /// records is the row count from the run, reported during execution and at its end.
        /// </summary>
        void ExecutionCompleted(int records);

        void ExecutionUpdated(int records,DateTime time);
	}
}
