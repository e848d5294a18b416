/*
 * Wizard page where default parameter values are entered so that a SQL statement map's query can
 * be run to build its output layout. Moving on rebuilds the layout without a prompt if the item
 * flags it as stale. The page's toolbar also offers BuildOutputLayoutCommand to do the same on
 * demand. Both paths write Layout and NeedsRebuildingLayout on the same item, so a successful
 * toolbar build stops CanMoveNext from building again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Core;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for setting parameters for a SQL statement map.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Sql Statement Parameters Testing", Tooltip = "Enter default values needed to execute a sql qeury in order to  build layout")]
    public class WizardPageMapSqlStatementParameters : WizardPageFlowBase
    {
        private IContainer components;

        public WizardPageMapSqlStatementParameters()
        {
            InitializeComponent();
        }

        protected override Type EditorControlType
        {
            get
            {
                return typeof(SqlMapParametersControl);
            }
        }

        public override bool CanMoveNext
        {
            get
            {
                try
                {
                    // If the build throws, the layout is set to null and the page stays put. The
                    // flag is not cleared, so the next attempt rebuilds.
                    if (((DataflowItemDataSqlStatementMap2)ItemData).NeedsRebuildingLayout)
                    {
                        ((DataflowItemDataSqlStatementMap2)ItemData).Layout = (editorControl as SqlMapParametersControl).GetOutputLayout();
                        ((DataflowItemDataSqlStatementMap2)ItemData).NeedsRebuildingLayout = false;
                    }
                }
                catch (Exception ex)
                {
                    InfoBox.ShowError(ex);
                    ((DataflowItemDataSqlStatementMap2)ItemData).Layout = null;
                    return false;
                }

                return base.CanMoveNext;
            }
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            var list = new List<BarCommandLink>();
            // A new command is created on each call and bound to this page's editor and item,
            // which is the state its Perform needs.
            var command = new BuildOutputLayoutCommand();
            command.SqlMapParametersControl = (SqlMapParametersControl)editorControl;
            command.DataflowItemDataSqlStatementMap = (DataflowItemDataSqlStatementMap2)ItemData;

            list.Add(ToolBarBuilderBase.MakeLink(command));

            return list;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPageMapSqlStatementParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPageMapSqlStatementParameters";
            this.ResumeLayout(false);
        }
    }
}
