/*
 * Shows the current AiFlowTestMessageViewModel. Each refresh binds it as data context and disables
 * the whole control when no instance is set, so nothing can be typed without a message.
 */
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
    public partial class AiTestMessageControl : BaseUserControlWPF
    {
        private bool _modifiedByRefresh;
        private AiFlowTestMessageViewModel _currentInstance => (AiFlowTestMessageViewModel)CurrentInstance;

        public AiTestMessageControl()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;
            base.RefreshView();
            DataContext = _currentInstance;
            IsEnabled = _currentInstance != null;
            _modifiedByRefresh = false;
        }
    }
}
