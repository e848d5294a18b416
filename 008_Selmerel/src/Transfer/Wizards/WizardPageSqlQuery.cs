/*
 * Three SQL query wizard pages. The options page keeps the inherited forward check. The
 * destination and source query pages require both the base checks and their editor control's own
 * CanMoveNext.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "SqlPage", Title = "SQL Query Properties", Tooltip = "Options for SQL Query Source")]
    public class WizardPageSqlQuerySourceOptionsWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// There is no CanMoveNext override, so the base class alone decides whether this page can
        /// be left.
        /// </summary>
        protected override Type EditorControlType
        {
            get { return typeof(SqlQuerySourceOptionsWPF); }
        }
    }

    [PageProperties(ImageName = "SqlPage", Title = "SQL Query", Tooltip = "Type SQL query text, which will be used to write data")]
    public class WizardPageSqlQueryDestinationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(SqlQueryDestinationWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                // The base checks run first, so the control's check is reached only when they
                // pass.
                if (!base.CanMoveNext)
                {
                    return false;
                }

                // This local has the same name as the inherited editorControl field and hides it
                // with the typed control.
                SqlQueryDestinationWPF editorControl = this.editorControl as SqlQueryDestinationWPF;

                if (!editorControl.CanMoveNext)
                {
                    return false;
                }

                return true;
            }
        }
    }

    [PageProperties(ImageName = "SqlPage", Title = "SQL Query", Tooltip = "Type SQL query text, which will be used as the source data")]
    public class WizardPageSqlQuerySourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(SqlQuerySourceWPF); }
        }

        public override bool CanMoveNext
        {
            get
            {
                // Same two-step check as the destination page: the base check first, then the
                // query control's check.
                if (!base.CanMoveNext)
                {
                    return false;
                }

                SqlQuerySourceWPF editorControl = this.editorControl as SqlQuerySourceWPF;

                if (!editorControl.CanMoveNext)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
