namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Defines an object which contains:
/// a) A template text field with substitution logic
/// b) The source code of a python method describing some logic.
/// </summary>
public interface IHasTemplateTextAndPythonCode : IHasPythonCode, IHasTemplateText
{
    /// <summary>
    /// Whether the template is edited on a page of its own.
    /// </summary>
    bool NeedsSeparateTemplateEditorPage { get; }

    /// <summary>
    /// The default python code for this object.
    /// </summary>
    string DefaultPythonCode { get; }

    /// <summary>
    /// The default tempalte to use in the case
    /// the Template.Text is empty.
    /// </summary>
    string DefaultTemplateText { get; }
}
