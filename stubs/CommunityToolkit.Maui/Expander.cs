// Stand-in for CommunityToolkit.Maui.Views.Expander (the library is not served here): a header that toggles
// IsExpanded when tapped, and a content shown only while expanded.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public class Expander : ContentView
{
    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander),
            propertyChanged: (b, _, n) => ((Expander)b)._headerHost.Content = (View)n);

    public static new readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander),
            propertyChanged: (b, _, n) => ((Expander)b)._contentHost.Content = (View)n);

    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (b, _, n) => ((Expander)b).OnIsExpandedChanged((bool)n));

    private readonly ContentView _headerHost = new();
    private readonly ContentView _contentHost = new() { IsVisible = false };

    public event EventHandler<ExpandedChangedEventArgs> ExpandedChanged;

    public Expander()
    {
        var tap = new TapGestureRecognizer();
        tap.Tapped += (_, _) => IsExpanded = !IsExpanded;
        _headerHost.GestureRecognizers.Add(tap);

        var layout = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            },
        };
        layout.Add(_headerHost, 0, 0);
        layout.Add(_contentHost, 0, 1);
        base.Content = layout;
    }

    public View Header
    {
        get => (View)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public new View Content
    {
        get => (View)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    private void OnIsExpandedChanged(bool isExpanded)
    {
        _contentHost.IsVisible = isExpanded;
        ExpandedChanged?.Invoke(this, new ExpandedChangedEventArgs(isExpanded));
    }
}
