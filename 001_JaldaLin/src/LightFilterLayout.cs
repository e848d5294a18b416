/*
 * Stacks four FilterRows: Sort under the sort header, then Products, Targets and Other under the
 * filter header. The rows are exposed for LightFilterController to fill.
 */
namespace JaldaLin;

public class LightFilterLayout : FilterLayout
{
    public FilterRow Sort { get; }
    public FilterRow Products { get; }
    public FilterRow Targets { get; }
    public FilterRow Other { get; }

    public LightFilterLayout()
    {
        Sort = new FilterRow();
        Products = new FilterRow();
        Targets = new FilterRow();
        Other = new FilterRow();

        var stack = new FilterStackLayout();
        stack.AddHeader(Localization.Current.lights_sort_header)
            .AddRow(Sort)
            .AddHeader(Localization.Current.lights_filter_header)
            .AddRow(Products)
            .AddRow(Targets)
            .AddRow(Other);

        Content = stack;
    }
}
