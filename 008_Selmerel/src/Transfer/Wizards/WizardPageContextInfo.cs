using System;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Wizard page to configure context information.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Context Information Properties", Tooltip = "Context Information Properties")]
    public class WizardPageContextInfo : WizardPageFlowBase
    {
        #region WizardPageFlowBase Members

        /// <summary>
        /// Gets type of Editor control used for data flow configuration.
        /// </summary>
        override protected Type EditorControlType
        {
            // Returns a Type, not an instance, so this page builds no editor itself and needs no
            // InitializeComponent or Dispose of its own.
            get { return (typeof(Selmerel.TransferControls.ContextInfoEditor)); }
        }

        #endregion

    }
}
