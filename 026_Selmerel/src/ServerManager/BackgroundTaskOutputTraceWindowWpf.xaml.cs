using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for BackgroundTaskOutputTraceWindowWpf.xaml
    /// </summary>
    public partial class BackgroundTaskOutputTraceWindowWpf 
    {
      
    }
}
