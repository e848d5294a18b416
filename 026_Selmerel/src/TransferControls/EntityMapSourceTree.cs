/*
 * Shows the source entity of a destination entity map as a checkbox tree and keeps the map's
 * SelectedPaths in step with the checks. BuildSourceTree loads the tree from the map and checks
 * the nodes whose text is already in SelectedPaths. After that, user clicks cascade to child nodes
 * and rebuild SelectedPaths from every checked node. The _Refreshing flag marks check changes made
 * by code, so the check handlers ignore them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using CommandBase = Selmerel.IDE.CommandBase;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for EntityMapSourceTree.
	/// </summary>
	public class EntityMapSourceTree : MappingControlBase
	{
		/// <summary>
		/// The entity map being edited; BuildSourceTree sets it and UpdateSelectedPaths writes to
		/// its SelectedPaths.
		/// </summary>
		private DataModelEntityMap _Entity = null;
		private bool _Refreshing = false;
		private System.ComponentModel.IContainer components;
		protected Selmerel.IDE.SelmerelNavigationBarPanel navigationBarPanel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelFieldMapControl;
		private Selmerel.WindowsControls.ObjectTree objectTreeSource;

		#region Constructor & Initialization
		public EntityMapSourceTree() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Overrides the true value that the designer code sets for ShowElementNode.
			objectTreeSource.ShowElementNode = false;
			objectTreeSource.BeforeCheck += ObjectTreeSource_BeforeCheck;
			objectTreeSource.AfterCheck += ObjectTreeSource_AfterCheck;

			// Add any initialization after the InitializeComponent() call
		}
		private void ObjectTreeSource_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (_Refreshing)
				return;

			// Child changes from the cascade happen while _Refreshing is set, so only the clicked
			// node's own AfterCheck gets here, and SelectedPaths is rebuilt once per click.
			UpdateSelectedPaths();
		}

		private void ObjectTreeSource_BeforeCheck(object sender, TreeViewCancelEventArgs e)
		{
			if (_Refreshing)
				return;
				
			TreeNode node = e.Node;
			// The state the clicked node is about to take, which its descendants copy.
			bool isChecked = !e.Node.Checked;

			_Refreshing = true;

			// Clicking a root node always checks every descendant and never clears them.
			if (node.Parent == null)
			{
				e.Node.Checked = false;
				isChecked = true;
			}

			CheckChildrenNodes(node, isChecked);
			_Refreshing = false;
		}
		#endregion Constructor & Initialization

		#region Protected Functions
		/// <summary>
		/// Builds the ContextSource
		/// </summary>
		public void BuildSourceTree(DataModelEntityMap entity)
		{
			// Without a map, the tree is left as it was.
			if (this.Map == null)
				return;

			_Entity = entity;
			if (string.IsNullOrEmpty(_Entity.SourceEntity))
			{
				objectTreeSource.Nodes.Clear();
				return;
			}

			IMetaObject theObject ;
			try
			{
				theObject = Map.GetSourceTree(_Entity.SourceEntity);
			}
			catch (Exception)
			{
				// A source that cannot be resolved is shown as an empty tree and is not reported.
				objectTreeSource.Nodes.Clear();
				return;
			}

			if (theObject == null)
				return;

			_Refreshing = true;

			// Call NetInterpreter.Declare() to avoid Strict Member Access exceptions in Expression Editor.

			NetInterpreter rootInterpreter = new NetInterpreter(false);
			rootInterpreter.Declare(theObject.Name, theObject, true);
			
			this.objectTreeSource.NetContext = rootInterpreter.Context;
			objectTreeSource.ExpandAll();

			// Only descendants of TopNode are matched against the list; TopNode's own checkbox is
			// not set here.
			CheckSelectedNodes(objectTreeSource.TopNode, _Entity.SelectedPaths);
			
			_Refreshing = false;
		}

		private void UpdateSelectedPaths()
		{
			// Rebuilt from scratch each time, so SelectedPaths matches the current checks after
			// every click.
			_Entity.SelectedPaths.Clear();
			List<string> checkedNames = CheckedNames(objectTreeSource.Nodes);
			_Entity.SelectedPaths.AddRange(checkedNames);
			
		}

		/// <summary>
		/// Walks depth-first with each parent before its children and collects node Text rather
		/// than full paths; for a checked root Order with a checked child Id, the result is Order,
		/// Id.
		/// </summary>
		private List<string> CheckedNames(TreeNodeCollection theNodes)
		{
			var selectedPaths = new List<string>();

			if (theNodes != null)
			{
				foreach (TreeNode node in theNodes)
				{
					if (node.Checked)
						selectedPaths.Add(node.Text);

					selectedPaths.AddRange(CheckedNames(node.Nodes));
				}
			}

			return selectedPaths;
		}

		private void CheckChildrenNodes(TreeNode node, bool isChecked)
		{
			foreach (TreeNode childNode in node.Nodes)
			{
				childNode.Checked = isChecked;
				if (childNode.Nodes.Count > 0) 
					CheckChildrenNodes(childNode, isChecked);
			}
		}

		private void CheckSelectedNodes(TreeNode node, List<string> included)
		{
			foreach (TreeNode childNode in node.Nodes)
			{
				// Matching is by text alone, so one selected text checks every node that carries
				// it, at any depth.
				childNode.Checked = included.Contains(childNode.Text);
				if (childNode.Nodes.Count > 0)
					CheckSelectedNodes(childNode, included);
			}
		}

		protected override void Init()
		{
		}

		#endregion Protected Functions

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.navigationBarPanel1 = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.panelFieldMapControl = new System.Windows.Forms.Panel();
			this.objectTreeSource = new Selmerel.WindowsControls.ObjectTree();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
			this.navigationBarPanel1.SuspendLayout();
			this.panelFieldMapControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationBarPanel1
			// 
			this.navigationBarPanel1.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBarPanel1.Controls.Add(this.label1);
			this.navigationBarPanel1.Controls.Add(this.panelFieldMapControl);
			this.navigationBarPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanel1.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanel1.Name = "navigationBarPanel1";
			this.navigationBarPanel1.Size = new System.Drawing.Size(334, 421);
			this.navigationBarPanel1.Style = QuaneniaSoftware.UIStudio.NavigationBar.NavigationBarPanelStyle.Header;
			this.navigationBarPanel1.TabIndex = 33;
			this.navigationBarPanel1.Text = "Source Entity Selection";
			// 
			// panelFieldMapControl
			// 
			this.panelFieldMapControl.BackColor = System.Drawing.SystemColors.Window;
			this.panelFieldMapControl.Controls.Add(this.objectTreeSource);
			this.panelFieldMapControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelFieldMapControl.Location = new System.Drawing.Point(0, 18);
			this.panelFieldMapControl.Name = "panelFieldMapControl";
			this.panelFieldMapControl.Size = new System.Drawing.Size(334, 403);
			this.panelFieldMapControl.TabIndex = 7;
			// 
			// objectTreeSource
			// 
			this.objectTreeSource.BackColor = System.Drawing.SystemColors.Window;
			this.objectTreeSource.CheckBoxes = true;
			this.objectTreeSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectTreeSource.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
			this.objectTreeSource.HideSelection = false;
			this.objectTreeSource.Location = new System.Drawing.Point(0, 0);
			this.objectTreeSource.Name = "objectTreeSource";
			this.objectTreeSource.NodeOrder = Selmerel.WindowsControls.NodeOrder.Default;
			this.objectTreeSource.PathSeparator = ".";
			this.objectTreeSource.ShowChildNodes = true;
			this.objectTreeSource.ShowDataTypes = true;
			this.objectTreeSource.ShowElementNode = true;
			this.objectTreeSource.Size = new System.Drawing.Size(334, 403);
			this.objectTreeSource.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
			this.label1.Location = new System.Drawing.Point(121, 2);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(201, 13);
			this.label1.TabIndex = 17;
			this.label1.Text = "(Select from Entity and its related Entities)";
			// 
			// EntityMapSourceTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.navigationBarPanel1);
			this.Name = "EntityMapSourceTree";
			this.Size = new System.Drawing.Size(334, 421);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel1)).EndInit();
			this.navigationBarPanel1.ResumeLayout(false);
			this.navigationBarPanel1.PerformLayout();
			this.panelFieldMapControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
