namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Specifies the type of language editor.
    /// </summary>
    public enum LanguageEditorTypes
    {
        /// <summary>
        /// Which language editor backs the control.
        /// </summary>
        Quanenia,
        Web
    }
}
