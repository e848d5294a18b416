/*
 * Wizard page for a route transformation that docks a RouterControl over the page, passes it the
 * current item data on each action change, and exposes the control's commands as toolbar links for
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(Title = "Route Transformation Properties", ImageName = "Rules16", Tooltip = "Route Transformation Properties")]
    public class WizardPageRouter : WizardPageBase
    {
        private RouterControl routerEditorControl;
        public WizardPageRouter()
        {
            InitializeComponent();
        }
        protected override void OnActionChanged()
        {
            var action = this.ItemData as DataflowItemDataWithLayout;
            if (action == null) return;
            routerEditorControl.Action = action;
        }

        private void InitializeComponent()
        {
            routerEditorControl = new RouterControl();
            SuspendLayout();
            routerEditorControl.BackColor = SystemColors.Window;
            routerEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            routerEditorControl.Location = new Point(0, 0);
            routerEditorControl.Name = "routerEditorControl";
            routerEditorControl.Size = new Size(529, 302);
            routerEditorControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            Controls.Add(routerEditorControl);
            Name = "WizardPageRouter";
            ResumeLayout(false);
        }

        /// <summary>
        /// Builds a fresh list on each call, with one link per command of the router control in the
        /// control's order; no base page commands are included.
        /// </summary>
        public override List<BarCommandLink> GetPageCommands()
        {
            var commands = new List<BarCommandLink>();
            foreach (var command in routerEditorControl.Commands)
            {
                commands.Add(CreateCommandLink(command));
            }

            return commands;
        }

        protected BarCommandLink CreateCommandLink(ICommand command)
        {
            return ToolBarBuilderBase.MakeLink(command);
        }
    }
}
