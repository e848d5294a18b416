/*
 * Shows the current Action in a PropertyGrid that fills the control, so its public properties are
 * edited in place. RefreshView rebinds the grid on each call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    class GeneralPropertiesControl : BaseDataFlowItemEditorControl
    {
        public GeneralPropertiesControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes the view of this control.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag brackets the rebinding as in the other editor control; no handler in this
            // class reads it.
            _ModifiedByRefresh = true;

            // Bind controls with data			
            propertyGrid.SelectedObject = Action;

            _ModifiedByRefresh = false;
        }

        private PropertyGrid propertyGrid;

        private void InitializeComponent()
        {
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            SuspendLayout();
            //
            // propertyGrid
            //
            propertyGrid.BackColor = System.Drawing.SystemColors.Window;
            propertyGrid.CommandsBackColor = System.Drawing.SystemColors.Window;
            propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid.HelpBackColor = System.Drawing.SystemColors.Window;
            propertyGrid.Location = new System.Drawing.Point(0, 0);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Size = new System.Drawing.Size(773, 540);
            propertyGrid.TabIndex = 0;
            //
            // GeneralPropertiesControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(propertyGrid);
            Name = "GeneralPropertiesControl";
            Size = new System.Drawing.Size(773, 540);
            ResumeLayout(false);
        }
    }
}
