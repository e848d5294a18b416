namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Specifies selected node control.
    /// </summary>
    public enum SelectedNodeControl
    {
        /// <summary>
        /// LayoutEditorControl is pinned to 0. The rest follow in order.
        /// </summary>
        LayoutEditorControl = 0,
        InterpolatedPrompt,
        PromptPropertyControl
    }
}
