using Selmerel.Core;

namespace Selmerel.Visualization;

/// Interface to indicate the support of html rendering
public interface ISupportsHTMLRendering
{
    /// <summary>
    /// The temporary path to save the user input visulizations / outputs / code generation.
    /// </summary>
    public string TempFilePath { get; set; }

    /// <summary>
    /// The file extension assigned by the chosen ui component.
    /// This is predefined and dependends on the plot.
    /// Note that in currently we only support HTML rendering.
    /// </summary>
    public string FileExtension { get; set; }

    /// <summary>
    /// Provided by the plot, property to save the image of the chopsen plot.
    /// </summary>
    public FilePath SavePlotPath { get; set; }

    /// <summary>
    /// Boolean to indicate if a certain plot is going to be saved as an html file.
    /// </summary>
    public bool SavePlotCheckBox { get; set; }

    /// <summary>
    /// Whether or not the data should be sorted before plotting.
    /// </summary>
    public bool SortInput { get; set; }

    /// <summary>
    /// Denotes the type of what part of the UI component we want see in the preview
    /// </summary>
    public StatsPreviewType previewType { get; set; }
}
