/*
 * Code-behind for the advisories screen. The constructor only loads its XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace RepositoryUpgrade.Views;

public partial class AdvisoriesView : UserControl
{
    public AdvisoriesView()
    {
        InitializeComponent();
    }
}
