namespace Selmerel.Visualization;

/// <summary>
/// Represents the parts of a UI component that can be shown in the preview.
/// </summary>
public enum StatsPreviewType
{
    /// <summary>
    /// Chosen through ISupportsHTMLRendering.previewType to pick the preview part; ViewModelInfo
    /// goes with ISupportsModelInfo output.
    /// </summary>
    Output,
    Visualize,
    FillOutput,
    ViewModelInfo,
    None,
    Attribution,
    Card,
    Before,
    Full
}
