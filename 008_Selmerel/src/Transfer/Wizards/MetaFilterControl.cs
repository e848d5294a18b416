/*
 * Hosts a tree of metadata nodes beside an options panel for editing the transform of the selected
 * node, on either the inbound or the outbound side of the current action. IsInbound picks which
 * interface the action is cast to, so Transform, RawMeta and the allowed transformations all come
 * from the same side. Picking a non-root node shows either the element editor or the object-node
 * editor, each given a fresh interpreter built for that node's path. RefreshView pushes the
 * current transform and raw metadata into the tree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using static Selmerel.WindowsControls.ObjectTree;

namespace Selmerel.Transfer.Wizards
{
	public class MetaFilterControl : BaseDataFlowItemEditorControl
	{
		/// <summary>
		/// Action must implement the inbound or outbound interface that matches this flag,
		/// otherwise the casts in Transform, RawMeta and RefreshControls throw
		/// InvalidCastException.
		/// </summary>
		public bool IsInbound = true;

		private Transfer.ActionMetaTransform Transform => IsInbound
			? ((ISupportsInboundMetaTransform)Action).InboundTransform
			: ((ISupportsOutboundMetaTransform)Action).OutboundTransform;

		private IMetaObject RawMeta => IsInbound
			? ((ISupportsInboundMetaTransform)Action).InboundRawMeta
			: ((ISupportsOutboundMetaTransform)Action).OutboundRawMeta;

		private SplitContainer splitContainer1;

		protected SelmerelNavigationBarPanel navigationBarPanel1;

		protected SelmerelNavigationBarPanel navigationBarPanelOptions;

		private MetaFilterTreeControl metaFilterTreeControl1;

		private MetaFilterObjectNodeTransformControl metaFilterObjectNodeTransformControl1;

		private MetaFilterElementTransformControl metaFilterElementTransformControl1;

		public MetaFilterControl()
		{
			InitializeComponent();

			metaFilterTreeControl1.OnSelectedChanged += ObjectTreeFilter1_OnSelectedChanged;

			// Both editors start hidden until a node is selected.
			metaFilterObjectNodeTransformControl1.Visible = false;
			metaFilterElementTransformControl1.Visible = false;
		}

		public void SelectPath(string path)
		{
			metaFilterTreeControl1.SelectPath(path);
		}

		private void ObjectTreeFilter1_OnSelectedChanged()
		{
			// Hiding both first means a previous selection's editor never stays visible beside the
			// new one.
			metaFilterObjectNodeTransformControl1.Visible = false;
			metaFilterElementTransformControl1.Visible = false;

			if (metaFilterTreeControl1.SelectedNode != null)
			{
				var node = metaFilterTreeControl1.SelectedNode;

				// The root node has no options, so only the prompt text is shown.
				if (node.Parent == null)
				{
					navigationBarPanelOptions.Text = Localization.Localizable.Strings.SelectANodeToModify;

					return;
				}

				if (node is ElementNode)
				{
					var fieldName = node.Text;
					// An element is addressed by its parent's full path plus its own text, not by
					// its own full path.
					var parentPath = node.Parent.FullPath;

					metaFilterElementTransformControl1.SetInterpreter(CreateInterpreter());
					metaFilterElementTransformControl1.SetTransform(Transform.Transforms, parentPath, fieldName, IsInbound);
					
					metaFilterElementTransformControl1.Visible = true;
					
					navigationBarPanelOptions.Text = Localization.Localizable.Strings.OptionsForElement;

					return;
				}

				var path = node.FullPath;

				metaFilterObjectNodeTransformControl1.SetInterpreter(CreateInterpreter());
				// Other nodes are edited at their own full path, and the last argument tells the
				// editor whether the node is a referenced object.
				metaFilterObjectNodeTransformControl1.SetTransform(Transform.Transforms, path, RawMeta, node is ReferencedObjectNode);

				metaFilterObjectNodeTransformControl1.Visible = true;

				navigationBarPanelOptions.Text = Localization.Localizable.Strings.OptionsForCollection;

				return;
			}

			navigationBarPanelOptions.Text = Localization.Localizable.Strings.SelectANodeToModify;
		}

		private NetInterpreter CreateInterpreter()
		{
			var node = metaFilterTreeControl1.SelectedNode;
			// An element's interpreter is built for its parent's path, which matches the
			// parentPath given to the element editor. SelectedNode must not be null, and the only
			// caller checks this first.
			var path = node is ElementNode ? node.Parent.FullPath : node.FullPath;
			
			var interpreter = MetaObjectNodeTransform.CreateInterpreter(path, RawMeta, (IFlowContext)DesignerContext);
			return interpreter;
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			// The flag is set only while RefreshControls assigns new values to the child controls.
			_ModifiedByRefresh = true;
			
			RefreshControls();

			_ModifiedByRefresh = false;
		}

		private void RefreshControls()
		{
			metaFilterTreeControl1.Transform = Transform;
			metaFilterTreeControl1.RawMeta = RawMeta;

			// The allowed transformations are read from the same interface as Transform, chosen by
			// IsInbound.
			if (IsInbound)
			{
				metaFilterObjectNodeTransformControl1.AllowedTransformations = ((ISupportsInboundMetaTransform)Action).AllowedTransformations;
			}
			else
			{
				metaFilterObjectNodeTransformControl1.AllowedTransformations = ((ISupportsOutboundMetaTransform)Action).AllowedTransformations;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// The localized captions replace the designer defaults "Layout" and "Options".
			navigationBarPanel1.Text = Localizable.Controls.MetaFilterControl_navigationBarPanel1_Text;
			navigationBarPanelOptions.Text = Localizable.Controls.MetaFilterControl_navigationBarPanelOptions_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.metaFilterTreeControl1 = new Selmerel.Transfer.Wizards.MetaFilterTreeControl();
			this.navigationBarPanelOptions = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.metaFilterObjectNodeTransformControl1 = new Selmerel.Transfer.Wizards.MetaFilterObjectNodeTransformControl();
			this.metaFilterElementTransformControl1 = new Selmerel.Transfer.Wizards.MetaFilterElementTransformControl();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
			this.navigationBarPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelOptions)).BeginInit();
			this.navigationBarPanelOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.Panel1.Controls.Add(this.navigationBarPanel1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Window;
			this.splitContainer1.Panel2.Controls.Add(this.navigationBarPanelOptions);
			this.splitContainer1.Size = new System.Drawing.Size(545, 342);
			this.splitContainer1.SplitterDistance = 202;
			this.splitContainer1.TabIndex = 0;
			// 
			// navigationBarPanel1
			// 
			this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBarPanel1.Controls.Add(this.metaFilterTreeControl1);
			this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanel1.Name = "navigationBarPanel1";
			this.navigationBarPanel1.Size = new System.Drawing.Size(200, 340);
			this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Win2K;
			this.navigationBarPanel1.TabIndex = 35;
			this.navigationBarPanel1.Text = "Layout";
			// 
			// metaFilterTreeControl1
			// 
			this.metaFilterTreeControl1.AllowSkinning = true;
			this.metaFilterTreeControl1.ApplyControlFormatting = false;
			this.metaFilterTreeControl1.AutoScroll = true;
			this.metaFilterTreeControl1.BackColor = System.Drawing.SystemColors.Window;
			this.metaFilterTreeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.metaFilterTreeControl1.Location = new System.Drawing.Point(0, 18);
			this.metaFilterTreeControl1.Name = "metaFilterTreeControl1";
			this.metaFilterTreeControl1.RawMeta = null;
			this.metaFilterTreeControl1.Size = new System.Drawing.Size(200, 322);
			this.metaFilterTreeControl1.TabIndex = 0;
			this.metaFilterTreeControl1.Transform = null;
			// 
			// navigationBarPanelOptions
			// 
			this.navigationBarPanelOptions.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBarPanelOptions.Controls.Add(this.metaFilterObjectNodeTransformControl1);
			this.navigationBarPanelOptions.Controls.Add(this.metaFilterElementTransformControl1);
			this.navigationBarPanelOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanelOptions.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanelOptions.Name = "navigationBarPanelOptions";
			this.navigationBarPanelOptions.Size = new System.Drawing.Size(337, 340);
			this.navigationBarPanelOptions.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Win2K;
			this.navigationBarPanelOptions.TabIndex = 36;
			this.navigationBarPanelOptions.Text = "Options";
			// 
			// metaFilterObjectNodeTransformControl1
			// 
			this.metaFilterObjectNodeTransformControl1.AllowedTransformations = null;
			this.metaFilterObjectNodeTransformControl1.AllowSkinning = true;
			this.metaFilterObjectNodeTransformControl1.ApplyControlFormatting = false;
			this.metaFilterObjectNodeTransformControl1.AutoScroll = true;
			this.metaFilterObjectNodeTransformControl1.BackColor = System.Drawing.SystemColors.Window;
			this.metaFilterObjectNodeTransformControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.metaFilterObjectNodeTransformControl1.Location = new System.Drawing.Point(0, 18);
			this.metaFilterObjectNodeTransformControl1.Name = "metaFilterObjectNodeTransformControl1";
			this.metaFilterObjectNodeTransformControl1.Size = new System.Drawing.Size(337, 322);
			this.metaFilterObjectNodeTransformControl1.TabIndex = 0;
			// 
			// metaFilterElementTransformControl1
			// 
			this.metaFilterElementTransformControl1.AllowSkinning = true;
			this.metaFilterElementTransformControl1.ApplyControlFormatting = false;
			this.metaFilterElementTransformControl1.AutoScroll = true;
			this.metaFilterElementTransformControl1.BackColor = System.Drawing.SystemColors.Window;
			this.metaFilterElementTransformControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.metaFilterElementTransformControl1.Location = new System.Drawing.Point(0, 18);
			this.metaFilterElementTransformControl1.Name = "metaFilterElementTransformControl1";
			this.metaFilterElementTransformControl1.Size = new System.Drawing.Size(337, 322);
			this.metaFilterElementTransformControl1.TabIndex = 1;
			// 
			// MetaFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "MetaFilterControl";
			this.Size = new System.Drawing.Size(545, 342);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
			this.navigationBarPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanelOptions)).EndInit();
			this.navigationBarPanelOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
