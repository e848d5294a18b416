using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for REditorControlWPF.xaml
    /// </summary>
    public partial class REditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public REditorControlWPF()
        {
            this.InitializeComponent();
        }

        protected DataflowItemDataRScript CurrentInstance => (DataflowItemDataRScript) Action;

        private void REditorWPF_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.ScriptText = REditorWpf.Text;
            // Any script text containing "plot(" marks the plot output as active, including text
            // inside a comment or inside another name.
            CurrentInstance.IsPlotActive = REditorWpf.Text.Contains("plot(");
        }

        private void REditorControlWPF_OnLoaded(object sender, RoutedEventArgs e)
        {            
            // Without the flag, setting the stored text would fire TextChanged and write it
            // straight back into the action.
            _ModifiedByRefresh = true;
            REditorWpf.Text = CurrentInstance.ScriptText;
            _ModifiedByRefresh = false;
        }
    }
}
