namespace Selmerel.Transfer;

/// <summary>
/// Marks an AI flow step whose code is edited in the Python code editor.
/// </summary>
public interface IHasPythonCodeEditorControl
{
}
