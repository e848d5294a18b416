/*
 * Wizard page for a vector database connection. Its editor control's CanMoveNext() alone decides
 * whether the user may go on; base.CanMoveNext is not called.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Vector Database Connection", Tooltip = "Specify your Vector Database Connection.")]
    public class WizardPageVectorDbConnection :
        WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(VectorDbConnectionControlWpf);
        public override bool CanMoveNext => (editorControl as VectorDbConnectionControlWpf).CanMoveNext();
    }
}
