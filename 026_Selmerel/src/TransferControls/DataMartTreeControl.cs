/*
 * Lists the data marts of a DataMartSettingsControl as DataMartNode items and keeps the control's
 * DataMarts list in step with adds, renames and deletes. The F2 key, RenameNode, EditCurrentNode
 * and AddNewNode each store the node's current text in _oldValue before BeginEdit. The after-edit
 * handler then uses _oldValue to find the DataMart to rename. BeforeLabelEdit cancels edits on
 * nodes whose Renamable flag is false. ControlDataMart must be set before any add, delete or
 * rename, and the edit handlers cast the selected node to DataMartNode.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DataMartTreeControl : TreeViewBase
    {
        /// <summary>
        /// Node text captured when an edit starts; the after-edit handler matches it against
        /// DataMart names to find the entry to rename.
        /// </summary>
        private string _oldValue;
        private IContainer components;

        public DataMartSettingsControl ControlDataMart { get; set; }

        public DataMartTreeControl()
        {
            InitializeComponent();
            KeyDown += DataMartTreeControl_KeyDown;
            BeforeLabelEdit += DataMartTreeControl_BeforeLabelEdit;
            AfterLabelEdit += DataMartTreeControl_AfterLabelEdit;

        }

        private void DataMartTreeControl_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Assumes the selected node is a DataMartNode; the cast throws for any other node
            // type.
            DataMartNode sourceNode = (DataMartNode)SelectedNode;

            if (sourceNode.Renamable)
            {
                sourceNode.HandleBeforeEdit(e);
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void DataMartTreeControl_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Assumes the selected node is a DataMartNode; the cast throws for any other node
            // type.
            DataMartNode sourceNode = (DataMartNode)SelectedNode;
            if (sourceNode.Renamable)
            {
                sourceNode.HandleAfterEdit(e);
                // Escape or an unchanged label gives null, so the node text and the DataMarts list
                // stay as they are.
                if (e.Label == null)
                {
                    return;
                }
                // The displayed text becomes the MakeValidName form of the label, and that form is
                // the name written into the matching DataMart below.
                sourceNode.Text = Common.MakeValidName(e.Label);
                // The lookup uses the text from before the edit; if no DataMart carries that name,
                // the list is left unchanged.
                var dataMart = ControlDataMart.DataMartSettings.DataMarts.FirstOrDefault(o => o.Name == _oldValue);
                if (dataMart != null)
                {
                    dataMart.Name = sourceNode.Text;
                }
            }
        }

        private void DataMartTreeControl_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 is handled only when a node is selected.
            if (SelectedNode != null && e.KeyCode == Keys.F2)
            {
                RenameNode();
            }
        }

        public void RenameNode()
        {
            DataMartNode selectedNode = (DataMartNode)SelectedNode;

            // A node whose Renamable flag is false is left alone, and _oldValue keeps its previous
            // value.
            if (selectedNode.Renamable)
            {
                _oldValue = selectedNode.Text;
                BeginEdit();
            }
        }

        public void BuildTree()
        {
            SetImages();
            Nodes.Clear();
            BuildAlphabetically();
            Sort();
        }

        private void BuildAlphabetically()
        {
        }

        private void SetImages()
        {
            ImageList = CreateImageList();
            ImageKey = Strings.DataModel;
            SelectedImageKey = Strings.DataModel;
        }

        private ImageList CreateImageList()
        {
            // In design mode no image list is built, so SetImages assigns null.
            if (DesignMode)
            {
                return null;
            }

            ImageList imageList = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                Images = { { Strings.DataModel12, WinFormsIconManager.GetImage("Database16") } }
            };

            return imageList;
        }
        public void AddNewNode()
        {
            // The DataMart gets the same text as the node and that text is saved in _oldValue, so
            // the edit that starts right away renames this new entry.
            DataMartNode dataMartNode = new DataMartNode(Common.MakeValidName(Strings.NewDataMart));
            Nodes.Add(dataMartNode);
            _oldValue = dataMartNode.Text;
            DataMart dataMart = new DataMart(dataMartNode.Text);
            ControlDataMart.DataMartSettings.DataMarts.Add(dataMart);
            SelectedNode = dataMartNode;
            LabelEdit = true;
            BeginEdit();
        }

        public void EditCurrentNode()
        {
            if (SelectedNode == null)
            {
                return;
            }

            // Renamable is not checked here; BeforeLabelEdit cancels the edit for nodes that do
            // not allow it.
            _oldValue = SelectedNode.Text;
            LabelEdit = true;
            BeginEdit();
        }

        public void DeleteNode()
        {
            // Finds the DataMart by the selected node's text; with nothing selected, dm is null
            // and nothing is removed.
            var dm = ControlDataMart.DataMartSettings.DataMarts.FirstOrDefault(o => SelectedNode != null && o.Name == SelectedNode.Text);
            if (dm != null)
            {
                ControlDataMart.DataMartSettings.DataMarts.Remove(dm);
            }


            SelectedNode?.Remove();

            // Once the last node is gone, the settings control is asked to update which of its
            // controls are shown.
            if (Nodes.Count == 0)
            {
                ControlDataMart.ShowHideControls();
            }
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
            components = new Container();
        }
    }
}
