/*
 * Shows an AiFlowTestValidator taken from the base CurrentInstance; its RefreshView only wraps the
 * base refresh in the _modifiedByRefresh flag.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for AiFlowTestValidatorControl.xaml
    /// </summary>
    public partial class AiFlowTestValidatorControl : BaseUserControlWPF
    {
                
        private bool _modifiedByRefresh;
        public AiFlowTestValidatorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the base control has no current instance.
        /// </summary>
        private AiFlowTestValidator _currentInstance => (AiFlowTestValidator) CurrentInstance;

        protected override void RefreshView()
        {
            _modifiedByRefresh = true;
            base.RefreshView();
            _modifiedByRefresh = false;
        }
    }
}
