/*
 * A check-box tree that lists entity names as top-level nodes, refuses label edits and drops the
 * window message handled in WndProc.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public partial class EntityListTree : TreeViewBase
    {
        public EntityListTree()
        {
            InitializeComponent();
            CheckBoxes = true;

            BeforeLabelEdit += EntityListTree_BeforeLabelEdit;
        }

        private void EntityListTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Cancels every label edit so node text stays equal to the element name that the
            // owning control reports.
            e.CancelEdit = true;
        }

        /// <summary>
        /// Clears the old nodes, then adds one node per element in list order. Contains scans
        /// entitiesChecked once for each element, and duplicate names in it change nothing.
        /// </summary>
        public void FillEntityList(IDbMetaElementList elements, IEnumerable<string> entitiesChecked)
        {
            Nodes.Clear();

            foreach (IDbMetaElement element in elements)
            {
                var isChecked = entitiesChecked.Contains(element.Name);
                Nodes.Add(new EntityListTreeNode(element.Name, isChecked));
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 515)
            {
                //Mouse Double Click message
                m.Result = IntPtr.Zero;
                // Returns a zero result without calling base.WndProc, so the base tree never
                // handles this message.
                return;
            }
            base.WndProc(ref m);
        }
    }
}
