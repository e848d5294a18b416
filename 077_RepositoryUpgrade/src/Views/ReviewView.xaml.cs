/*
 * Code-behind for the review screen. The constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace RepositoryUpgrade.Views;

public partial class ReviewView : UserControl
{
    public ReviewView()
    {
        InitializeComponent();
    }
}
