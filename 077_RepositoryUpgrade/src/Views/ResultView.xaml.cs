/*
 * Code-behind for the result screen. It adds a bool IsSuccess dependency property that defaults to
 * false, and the CLR property only wraps GetValue and SetValue. The constructor loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RepositoryUpgrade.Views;

public partial class ResultView : UserControl
{
    public static readonly DependencyProperty IsSuccessProperty =
        DependencyProperty.Register(nameof(IsSuccess), typeof(bool), typeof(ResultView),
            new PropertyMetadata(false));

    public bool IsSuccess
    {
        get => (bool)GetValue(IsSuccessProperty);
        set => SetValue(IsSuccessProperty, value);
    }

    public ResultView()
    {
        InitializeComponent();
    }
}
