using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.AI;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Actions.Helpers.Vectors;
using Selmerel.Transfer.Actions.Vectors.VectorDb;
using Selmerel.VectorDatabaseActions.HelperClasses;
using Selmerel.Transfer.Dataflow.Vectors.VectorDb;
using Selmerel.VectorDatabaseActions;
using Selmerel.ExtractionActions.HelperClasses;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Vector database connection page; the control decides whether it can advance.
    /// </summary>
    [PageProperties(Title = "Vector Database Connection", Tooltip = "Specify your Vector Database Connection.")]
    public class WizardPageVectorDbConnection :
        WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(VectorDbConnectionControlWpf);
        public override bool CanMoveNext => (editorControl as VectorDbConnectionControlWpf).CanMoveNext();
    }
}
