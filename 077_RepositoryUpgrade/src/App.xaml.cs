using System.Windows;

namespace RepositoryUpgrade;

public partial class App : Application
{
}
