using System.Windows;

namespace RepositoryUpgrade;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
