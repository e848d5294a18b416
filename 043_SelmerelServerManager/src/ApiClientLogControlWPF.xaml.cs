/*
 * Joins a log list to a details panel. When a row is selected in the list, that item is handed to
 * the details control's currentLogItem. Init, filtering, timer ticks and cluster info are all
 * passed straight to the list control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Threading.Tasks;
using System.Windows.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for ApiClientLogControlWPF.xaml
    /// </summary>
    public partial class ApiClientLogControlWPF :BaseUserControlWPF
    {
        public ApiClientLogControlWPF()
        {
            InitializeComponent();
            // In the designer the constructor returns before subscribing, so selection does
            // nothing at design time.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            _apiClientLogListControl1.OnRowSelectionChange += _apiClientLogListControl1OnRowSelectionChange;
        }

        private void _apiClientLogListControl1OnRowSelectionChange(ApiClientLogItem logItem)
        {
            // Assigning the property makes the details panel refill itself, or clear itself when
            // the item is null.
            _apiClientLogDetails1.currentLogItem = logItem;
        }

        public void Init()
        {
            _apiClientLogListControl1.Init();
        }

        public async Task ApplyFilterAsync(bool refresh)
        {
            await _apiClientLogListControl1.ApplyFilterAsync(refresh);
        }

        public void OnTimerTick()
        {
            _apiClientLogListControl1.RefreshToolBar();
        }

        public void SetClusterInfo(ClusterInfo clusterInfo)
        {
            _apiClientLogListControl1.ClusterInfo = clusterInfo;
        }
    }

}
