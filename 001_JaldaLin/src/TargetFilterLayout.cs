namespace JaldaLin;

/// <summary>
/// Panel with a sort header and its row, then a filter header above the target type and product
/// rows.
/// </summary>
public class TargetFilterLayout : FilterLayout
{
    public FilterRow Sort { get; }
    public FilterRow Types { get; }
    public FilterRow Products { get; }

    public TargetFilterLayout()
    {
        Sort = new FilterRow();
        Types = new FilterRow();
        Products = new FilterRow();

        var stack = new FilterStackLayout();
        stack.AddHeader(Localization.Current.lights_sort_header)
            .AddRow(Sort)
            .AddHeader(Localization.Current.lights_filter_header)
            .AddRow(Types)
            .AddRow(Products);

        Content = stack;
    }
}
