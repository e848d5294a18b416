/*
 * Hosts a single sort-order control that fills the page. Whenever the transfer setting changes,
 * the control is rebound to the setting's source as a QueryLayout. AddSort and
 * RemoveSelectedSortItem are internal pass-throughs to that control, so code in the assembly can
 * add a sort element or drop the selected one. The toolbar offers one query preview command.
 */
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Transfer;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// An instance of this class is used to define the sort order of the data that will be retrieved by a select query.
	/// </summary>
	[ PageProperties(ImageName = "FilterPage", Title = "Sort Order", Tooltip = "Specify a sort order for the query") ]
    public class WizardPageSortOrder : WizardPageBase
    {
		private IContainer components;
		private SortOrderControl sortOrderControl;

        public WizardPageSortOrder()
        {
			InitializeComponent();
        }

		protected override void OnSettingChanged()
		{
			// The as-cast hands the control null when the source is not a QueryLayout.
			this.sortOrderControl.QueryLayout = Setting.Source as QueryLayout;
		}

        public override List<BarCommandLink> GetPageCommands()
        {
			return new List<BarCommandLink>
			{
				this.DataModelQueryPreviewCommand(typeof(QueryPreviewCommandShow)),
			};
        }

		internal void AddSort()
		{
			this.sortOrderControl.AddNewSortElement();
		}

		internal void RemoveSelectedSortItem()
		{
			this.sortOrderControl.RemoveSelectedSortElement();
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
			this.sortOrderControl = new SortOrderControl();
			this.SuspendLayout();
			// 
			// sortOrderControl
			// 
			this.sortOrderControl.AllowSkinning = true;
			this.sortOrderControl.BackColor = SystemColors.Window;
			this.sortOrderControl.Dock = DockStyle.Fill;
			this.sortOrderControl.Location = new Point(0, 27);
			this.sortOrderControl.Name = "sortOrderControl";
			this.sortOrderControl.Size = new Size(644, 213);
			this.sortOrderControl.TabIndex = 9;
			// 
			// WizardPageSortOrder
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.sortOrderControl);
			this.Name = "WizardPageSortOrder";
			this.ResumeLayout(false);
		}
	}
}
