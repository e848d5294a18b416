/*
 * Provides the wizard page for a query source. When the transfer setting changes, OnSettingChanged
 * casts the setting's source to a QueryLayout and declares its Meta in a new NetInterpreter under
 * the name "Source". It then binds that interpreter's context to the object tree on the left and
 * hands the same layout to the where-clause editor on the right. The inherited layout container is
 * hidden, leaving the tree and filter split view as the page content. Clean tears down the
 * where-clause control before the base page cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Drawing;
using System.Windows.Forms;

using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.UIStudio;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.TabStrip;

using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.RulesEngine;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// This wizard page is used when defining the fields of a database virtual table.
	/// </summary>
	[PageProperties(ImageName = "TreeLayoutPage", Title = "Query Source Layout", Tooltip = "Query Source Layout")]
	public class WizardPageLayoutQuerySource : WizardPageLayout, ISourceLayoutPage
	{
		private IContainer components;
		private SplitContainer splitContainer1;
		private SelmerelTabStrip tabStripFilter;
		private TabStripPage tabStripPageWhereClause;
		private ObjectTree treeView;
		private FilterWhereClauseControl WhereClauseControl;

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public WizardPageLayoutQuerySource()
		{
			InitializeComponent();
		}


		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();

			// The page depends on the source being a QueryLayout: for any other source the as-cast
			// gives null, and l.Meta below fails.
			QueryLayout l = Setting.Source as QueryLayout;

			NetInterpreter meta = new NetInterpreter(false);

			// The layout's metadata is registered under the name Source, so the tree built from
			// this context can browse it.
			meta.Declare("Source", l.Meta, true);

			treeView.ShowChildNodes = true;
			treeView.NetContext = meta.Context;
			// An empty tree has no top node, so the expand step is skipped in that case.
			if (treeView.TopNode != null)
			{
				treeView.TopNode.Expand();
			}
			
			this.layoutContainer.Visible = false;

			WhereClauseControl.QueryLayout = l;
		}

		public override List<BarCommandLink> GetPageCommands()
		{
			return new List<BarCommandLink>
			{
				this.DataModelQueryPreviewCommand(typeof(QueryPreviewCommandShow)),
			};
		}

		/// <summary>
		/// The where-clause control is cleaned directly and then passed to
		/// BaseUserControl.CleanAll, both before the base page's own cleanup runs.
		/// </summary>
		public override void Clean()
		{
			WhereClauseControl.Clean();
			BaseUserControl.CleanAll(WhereClauseControl);
			base.Clean();
		}

		/// <summary>
		/// Builds the command by reflection. The type must therefore be a RefreshLayoutCommand with
		/// a public parameterless constructor, or CreateInstance or the cast throws.
		/// </summary>
		private BarCommandLink CreateRefreshCommand(Type type)
		{
			return ToolBarBuilderBase.MakeLink(
						(RefreshLayoutCommand)Activator.CreateInstance(type));
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			this.treeView.PathSeparator = Localizable.Controls.WizardPageLayoutQuerySource_treeView_PathSeparator;
			this.tabStripFilter.Text = Localizable.Controls.WizardPageLayoutQuerySource_tabStripFilter_Text;
			this.tabStripPageWhereClause.Key = Localizable.Controls.WizardPageLayoutQuerySource_tabStripPageWhereClause_Key;
			this.tabStripPageWhereClause.Text = Localizable.Controls.WizardPageLayoutQuerySource_tabStripPageWhereClause_Text;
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
			NewMetroLightDocumentWindowTabStripRenderer renderer = new NewMetroLightDocumentWindowTabStripRenderer();
			this.treeView = new ObjectTree();
			this.splitContainer1 = new SplitContainer();
			this.tabStripFilter = new SelmerelTabStrip();
			this.tabStripPageWhereClause = new TabStripPage();
			this.WhereClauseControl = new FilterWhereClauseControl();
			((ISupportInitialize)this.splitContainer1).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((ISupportInitialize)this.tabStripFilter).BeginInit();
			this.tabStripFilter.SuspendLayout();
			this.tabStripPageWhereClause.SuspendLayout();
			this.SuspendLayout();
			// 
			// _PanelBuilder
			// 
			this._PanelBuilder.Location = new Point(3, 208);
			// 
			// layoutContainer
			// 
			this.layoutContainer.Size = new Size(686, 657);
			// 
			// treeView
			// 
			this.treeView.BackColor = SystemColors.Window;
			this.treeView.BorderStyle = BorderStyle.None;
			this.treeView.Dock = DockStyle.Fill;
			this.treeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
			this.treeView.HideSelection = false;
			this.treeView.Location = new Point(0, 0);
			this.treeView.MultiSelect = false;
			this.treeView.Name = "treeView";
			this.treeView.NodeOrder = NodeOrder.Default;
			this.treeView.PathSeparator = ".";
			this.treeView.SelectionBackColor = SystemColors.Highlight;
			this.treeView.ShowCheckBoxes = false;
			this.treeView.ShowChildNodes = true;
			this.treeView.ShowDataTypes = true;
			this.treeView.ShowElementNode = true;
			this.treeView.ShowNodeToolTips = true;
			this.treeView.Size = new Size(222, 657);
			this.treeView.SkipSort = false;
			this.treeView.TabIndex = 10;
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = SystemColors.Window;
			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Location = new Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.BackColor = SystemColors.Window;
			this.splitContainer1.Panel1.Controls.Add(this.treeView);
			this.splitContainer1.Panel2.BackColor = SystemColors.Window;
			this.splitContainer1.Panel2.Controls.Add(this.tabStripFilter);
			this.splitContainer1.Size = new Size(686, 657);
			this.splitContainer1.SplitterDistance = 222;
			this.splitContainer1.TabIndex = 11;
			// 
			// tabStripFilter
			// 
			this.tabStripFilter.AutoScroll = true;
			this.tabStripFilter.BackColor = SystemColors.Window;
			this.tabStripFilter.Controls.Add(this.tabStripPageWhereClause);
			this.tabStripFilter.Dock = DockStyle.Fill;
			this.tabStripFilter.Location = new Point(0, 0);
			this.tabStripFilter.Name = "tabStripFilter";
			renderer.TabStripBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
			renderer.TabStripButtonHotBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
			renderer.TabStripButtonHotPressedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
			renderer.TabStripButtonNormalBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
			renderer.TabStripButtonNormalBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
			renderer.TabStripPageDefaultBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
			renderer.TabStripTabContainerBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
			renderer.TabStripTabContainerBorderVisible = false;
			renderer.TabStripTabHotBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
			renderer.TabStripTabSelectedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(77, 130, 184));
			renderer.TabStripTabSelectedBorderColor = Color.FromArgb(213, 218, 223);
			renderer.TabStripTabSelectedFont = new System.Drawing.Font("Segoe UI", 9F);
			renderer.TabStripTabSelectedUnfocusedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(213, 218, 223));
			renderer.TabStripTabUnselectedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
			renderer.TabStripTabUnselectedBorderColor = Color.FromArgb(213, 218, 223);
			renderer.TabStripTabUnselectedFont = new System.Drawing.Font("Segoe UI", 9F);
			this.tabStripFilter.Renderer = renderer;
			this.tabStripFilter.Size = new Size(460, 657);
			this.tabStripFilter.TabIndex = 1;
			this.tabStripFilter.Text = "Filter";
			// 
			// tabStripPageWhereClause
			// 
			this.tabStripPageWhereClause.Anchor = AnchorStyles.None;
			this.tabStripPageWhereClause.AutoScroll = true;
			this.tabStripPageWhereClause.BackColor = SystemColors.Window;
			this.tabStripPageWhereClause.Controls.Add(this.WhereClauseControl);
			this.tabStripPageWhereClause.Key = "TabStripPageWhereClause";
			this.tabStripPageWhereClause.Location = new Point(1, 33);
			this.tabStripPageWhereClause.Name = "tabStripPageWhereClause";
			this.tabStripPageWhereClause.Size = new Size(458, 623);
			this.tabStripPageWhereClause.TabIndex = 1;
			this.tabStripPageWhereClause.Text = "Where Clause";
			// 
			// WhereClauseControl
			// 
			this.WhereClauseControl.AllowSkinning = true;
			this.WhereClauseControl.ApplyControlFormatting = false;
			this.WhereClauseControl.AutoScroll = true;
			this.WhereClauseControl.BackColor = SystemColors.Window;
			this.WhereClauseControl.Dock = DockStyle.Fill;
			this.WhereClauseControl.Enabled = false;
			this.WhereClauseControl.Location = new Point(0, 0);
			this.WhereClauseControl.Name = "WhereClauseControl";
			this.WhereClauseControl.Size = new Size(458, 623);
			this.WhereClauseControl.TabIndex = 0;
			// 
			// WizardPageLayoutQuerySource
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "WizardPageLayoutQuerySource";
			this.Size = new Size(686, 657);
			this.Controls.SetChildIndex(this.layoutContainer, 0);
			this.Controls.SetChildIndex(this.splitContainer1, 0);
			this.Controls.SetChildIndex(this._PanelBuilder, 0);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer1).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((ISupportInitialize)this.tabStripFilter).EndInit();
			this.tabStripFilter.ResumeLayout(false);
			this.tabStripPageWhereClause.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
