using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Editor for DataflowItemDataUnion: the names of its input nodes, in display order.
    /// </summary>
    public partial class UnionEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public UnionEditorControlWPF()
        {
            InitializeComponent();
        }

        private DataflowItemDataUnion CurrentInstance => Action as DataflowItemDataUnion;

        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            textBoxInputs.Text = string.Join(Environment.NewLine, CurrentInstance.InputItems);
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Rebuilds InputItems from the lines on each edit; blank lines are skipped. The cached
        /// meta is built from the input names, so it is dropped.
        /// </summary>
        private void TextBoxInputs_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh || CurrentInstance == null)
                return;

            CurrentInstance.InputItems.Clear();
            foreach (var line in textBoxInputs.Text.Split('\n'))
            {
                var name = line.Trim();
                if (name.Length > 0)
                    CurrentInstance.InputItems.Add(name);
            }
            CurrentInstance.ClearMeta();
        }
    }
}
