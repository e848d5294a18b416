using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DataModelDeploymentControlWPF.xaml
    /// </summary>
    public partial class DataModelDeploymentControlWPF : BaseUserControlWPF
    {
       
    }
}
