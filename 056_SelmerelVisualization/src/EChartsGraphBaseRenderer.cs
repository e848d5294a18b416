/*
 * Two small option holders that renderers pass to their helper methods. ZoomOptions carries a zoom
 * window and its switches, and AxisOptions carries an axis name, scale and inverse flags, and a
 * data string.
 */
namespace Selmerel.Visualization;

public class ZoomOptions
{

    public ZoomOptions(int start, int end, bool enable, bool filter = false, bool showDetails = false)
    {
        Start = start;
        End = end;
        Enable = enable;
        Filter = filter;
        ShowDetails = showDetails;
    }
    /// <summary>
    /// Enable, Filter and ShowDetails stay false with this constructor.
    /// </summary>
    public ZoomOptions(int start, int end)
    {
        Start = start;
        End = end;
    }
    /// <summary>
    /// Start stays 0, and End keeps its initializer value of 100, because the initializer runs
    /// before this body.
    /// </summary>
    public ZoomOptions(bool enable, bool filter = false)
    {
        Enable = enable;
        Filter = filter;
    }
    public int Start { get; set; }
    public int End { get; set; } = 100;
    public bool Enable { get; set; }
    public bool Filter { get; set; }
    public bool ShowDetails { get; set; }
}

public class AxisOptions {
    /// <summary>
    /// Callers write Name and Data into generated JavaScript as given; for example, the seasonal
    /// renderer passes a bracketed array literal as Data.
    /// </summary>
    public AxisOptions(string name = "", bool scale = false, bool inverse = false, string data = "")
    {
        Name = name;
        Scale = scale;
        Inverse = inverse;
        Data = data;
    }
    public string Name { get; set; }
    public bool Scale { get; set; }
    public bool Inverse { get; set; }
    public string Data { get; set; }
}
