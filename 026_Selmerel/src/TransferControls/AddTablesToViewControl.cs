/*
 * Lists default actions as a checkbox tree, skipping any whose name already appears in
 * ViewActions, and hands back the user's checked choices as ActionViewInfo objects. The caller
 * sets DefaultActions and ViewActions, then calls PopulateList to rebuild the tree. GetList reads
 * the chosen nodes back through their Tags. The search box filters the tree against _actionInfos
 * once typing pauses, and the two buttons select or clear every node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public class AddTablesToViewControl : BaseUserControl
	{
		private IContainer components = null;

		private GroupBox groupBoxTables;

		private Panel panelTree;

		private TableSelectionTree tableSelectionTree;

		private Panel panelTop;

		private SearchTextBox searchTextBox;

		private Button btnDeselect;

		private Button btnSelect;
        private bool _isTopPanelVisible = true;
        /// <summary>
        /// Holds exactly the ActionViewInfo objects UpdateList put into the tree. It is the set the
        /// search filter works over.
        /// </summary>
        private List<ActionViewInfo> _actionInfos = new List<ActionViewInfo>();

        public FlowDocumentActionList DefaultActions { get; set; }

        public ActionViewInfoList ViewActions { get; set; }

        public bool IsTopPanelVisible
        {
            get { return _isTopPanelVisible; }
            // The search box and both select buttons sit on panelTop, so hiding it hides all three
            // together.
            set
            {
                _isTopPanelVisible = value;
                panelTop.Visible   = value;
            }
        }

        public bool ShowViews { get; set; }

		public AddTablesToViewControl()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it reads tableSelectionTree.MultiSelect,
			// which the designer sets to true.
			SearchBoxSettings();
			searchTextBox.IncreaseHeight = false;

			btnSelect.Click += btnSelect_Click;
			btnDeselect.Click += btnDeselect_Click;
		}

		public void PopulateList()
		{
			UpdateList();
		}

		/// <summary>
		/// Returns a new list, empty when nothing is selected. The cast holds because UpdateList
		/// gives every node an ActionViewInfo Tag.
		/// </summary>
		public ActionViewInfoList GetList()
		{
			ActionViewInfoList lstViews = new ActionViewInfoList();

			foreach (TreeNode selectedNode in tableSelectionTree.SelectedNodesCollection)
			{
				lstViews.Add((ActionViewInfo)selectedNode.Tag);
			}

			return lstViews;
		}

		/// <summary>
		/// Rebuilds from scratch, so repeated calls don't duplicate nodes. For example,
		/// DefaultActions C, A, B with ViewActions holding B gives nodes A then C. ViewActions may
		/// be null, and then every default action is listed. DefaultActions must be set, since
		/// OrderBy is called on it directly. Name matching uses List.Contains, so it is exact and
		/// case-sensitive.
		/// </summary>
		private void UpdateList()
		{
			List<string> lstSelectedTableViewNames = new List<string>();
			tableSelectionTree.Nodes.Clear();
			_actionInfos.Clear();

			if (ViewActions != null)
			{
				foreach (ActionViewInfo view in ViewActions)
				{
					lstSelectedTableViewNames.Add(view.Name);
				}
			}

			//Sort the list of default tables.
			var orderedList = DefaultActions.OrderBy(o => o.Name);
            foreach (var flowDocItemAction in orderedList)
            {
                //Should only add to list if none of the available tables is found in the selected tables.
                if (!lstSelectedTableViewNames.Contains(flowDocItemAction.Name))
                {
                    // Each node gets a fresh ActionViewInfo that is visible, with bounds wrapped
                    // from the action's NodeBounds.
                    var viewInfo = new ActionViewInfo
                    {
                        Name = flowDocItemAction.Name,
                        BoundsInfo = new NodeBoundsInfo(flowDocItemAction.NodeBounds),
                        IsVisible = true
                    };

                    TreeNode tableNode = new TreeNode(viewInfo.Name)
                    {
                        Tag = viewInfo
                    };
                    tableSelectionTree.Nodes.Add(tableNode);

                    _actionInfos.Add(viewInfo);
                }
            }
        }

		private void btnSelect_Click(object sender, EventArgs e)
		{
			tableSelectionTree.SelectAll();
		}

		private void btnDeselect_Click(object sender, EventArgs e)
		{
			tableSelectionTree.ClearSelection();
		}

		private void SearchBoxSettings()
		{
			// The delay and the filter handler are applied only here, so a single-select tree
			// shows no search box and gets no filtering. The 1000 ms value replaces the 500 ms set
			// in InitializeComponent.
			if (tableSelectionTree != null && tableSelectionTree.MultiSelect)
			{
				searchTextBox.MinimumWaitAfterLastKeystroke = 1000; //initallay set to 1 sec
				searchTextBox.DelayedTextChanged += new EventHandler(searchTextBox_DelayedTextChanged);
				searchTextBox.Visible = true;
				searchTextBox.BringToFront();
				panelTree.BringToFront();
			}
			else
			{
				searchTextBox.Visible = false;
			}
		}

		/// <summary>
		/// Fires only after the keystroke wait has elapsed, passing the full list kept by
		/// UpdateList.
		/// </summary>
		private void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
		{
			tableSelectionTree.FilterTree(searchTextBox.Text, _actionInfos);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBoxTables.Text = Localizable.Controls.TableSelection_lblTableList_Text;
			btnSelect.Text = Localizable.Controls.TableSelection_btnSelect_Text;
			btnDeselect.Text = Localizable.Controls.TableSelection_btnDeselect_Text;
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
			groupBoxTables = new System.Windows.Forms.GroupBox();
			panelTree = new System.Windows.Forms.Panel();
			tableSelectionTree = new Selmerel.WindowsControls.TableSelectionTree();
			panelTop = new System.Windows.Forms.Panel();
			searchTextBox = new Selmerel.WindowsControls.SearchTextBox();
			btnDeselect = new System.Windows.Forms.Button();
			btnSelect = new System.Windows.Forms.Button();
			groupBoxTables.SuspendLayout();
			panelTree.SuspendLayout();
			panelTop.SuspendLayout();
			SuspendLayout();
			// 
			// groupBoxTables
			// 
			groupBoxTables.BackColor = System.Drawing.SystemColors.Window;
			groupBoxTables.Controls.Add(panelTree);
			groupBoxTables.Controls.Add(panelTop);
			groupBoxTables.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBoxTables.Location = new System.Drawing.Point(0, 0);
			groupBoxTables.Name = "groupBoxTables";
			groupBoxTables.Size = new System.Drawing.Size(404, 437);
			groupBoxTables.TabIndex = 8;
			groupBoxTables.TabStop = false;
			groupBoxTables.Text = "Table List";
			// 
			// panelTree
			// 
			panelTree.BackColor = System.Drawing.SystemColors.Window;
			panelTree.Controls.Add(tableSelectionTree);
			panelTree.Dock = System.Windows.Forms.DockStyle.Fill;
			panelTree.Location = new System.Drawing.Point(3, 46);
			panelTree.Name = "panelTree";
			panelTree.Size = new System.Drawing.Size(398, 388);
			panelTree.TabIndex = 13;
			// 
			// tableSelectionTree
			// 
			tableSelectionTree.BackColor = System.Drawing.SystemColors.Window;
			tableSelectionTree.CheckBoxes = true;
			tableSelectionTree.Dock = System.Windows.Forms.DockStyle.Fill;
			tableSelectionTree.HideSelection = false;
			tableSelectionTree.IsFilterApplied = false;
			tableSelectionTree.Location = new System.Drawing.Point(0, 0);
			tableSelectionTree.MultiSelect = true;
			tableSelectionTree.Name = "tableSelectionTree";
			tableSelectionTree.PathSeparator = ".";
			tableSelectionTree.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			tableSelectionTree.ShowCheckBoxes = true;
			tableSelectionTree.ShowLines = false;
			tableSelectionTree.ShowRootLines = false;
			tableSelectionTree.Size = new System.Drawing.Size(398, 388);
			tableSelectionTree.TabIndex = 4;
			// 
			// panelTop
			// 
			panelTop.BackColor = System.Drawing.SystemColors.Window;
			panelTop.Controls.Add(searchTextBox);
			panelTop.Controls.Add(btnDeselect);
			panelTop.Controls.Add(btnSelect);
			panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			panelTop.Location = new System.Drawing.Point(3, 16);
			panelTop.Name = "panelTop";
			panelTop.Size = new System.Drawing.Size(398, 30);
			panelTop.TabIndex = 6;
			// 
			// searchTextBox
			// 
			searchTextBox.ActiveFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			searchTextBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
			searchTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			searchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
			searchTextBox.Location = new System.Drawing.Point(3, 3);
			searchTextBox.MinimumWaitAfterLastKeystroke = 500;
			searchTextBox.Name = "searchTextBox";
			searchTextBox.Size = new System.Drawing.Size(243, 20);
			searchTextBox.TabIndex = 14;
			searchTextBox.TimerInterval = 200;
			// 
			// btnDeselect
			// 
			btnDeselect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnDeselect.BackColor = System.Drawing.SystemColors.Window;
			btnDeselect.Location = new System.Drawing.Point(323, 1);
			btnDeselect.Name = "btnDeselect";
			btnDeselect.Size = new System.Drawing.Size(72, 23);
			btnDeselect.TabIndex = 5;
			btnDeselect.Text = "&Deselect All";
			btnDeselect.UseVisualStyleBackColor = false;
			// 
			// btnSelect
			// 
			btnSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnSelect.BackColor = System.Drawing.SystemColors.Window;
			btnSelect.Location = new System.Drawing.Point(248, 1);
			btnSelect.Name = "btnSelect";
			btnSelect.Size = new System.Drawing.Size(74, 23);
			btnSelect.TabIndex = 4;
			btnSelect.Text = "&Select All";
			btnSelect.UseVisualStyleBackColor = false;
			// 
			// AddTablesToViewControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBoxTables);
			Name = "AddTablesToViewControl";
			Size = new System.Drawing.Size(404, 437);
			groupBoxTables.ResumeLayout(false);
			panelTree.ResumeLayout(false);
			panelTop.ResumeLayout(false);
			panelTop.PerformLayout();
			ResumeLayout(false);
		}
	}
}
