namespace Selmerel.Visualization;

/// <summary>
/// Used if the plot supports a Bar Chart.
/// </summary>
public interface ISupportsBarChart : ISupportsDataField
{
    /// <summary>
    /// Boolean indiciating whether or not the Bar Chart should be plotted horizontally.
    /// </summary>
    public bool HorizontalBars { get; set; }

    /// <summary>
    /// Boolean indiciating whether or not data labels should be shown inside the bar.
    /// Keep in mind that it has to support shown labels in the first place. Figure the following table out:
    /// ISupportsDataLabels.ShowDataLabels | ISupportsDataLabels.ShowLabelsInside | Result
    /// true                 | false                | data labels will be shown, but will lay on top of the bars
    /// true                 | true                 | data labels will be shown inside the bars
    /// false                | false                | no labels will be shown, regardless of the location
    /// false                | true                 | again - no labels will be shown, regardless of the location
    /// You can skip setting the latter property if you are not going to show labels at all.
    /// </summary>
    public bool ShowLabelsInside { get; set; }

    /// <summary>
    /// Rotation of the labels.
    /// </summary>
    public int LabelRotation { get; set; }
}
