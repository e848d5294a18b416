/*
 * Provides the Python-script editor, which shows the action's script when loaded and writes every
 * user edit back to it. Also provides a type description provider that makes the described type
 * appear as, and be created as, a plain UserControl.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for PyEditorControlWPF.xaml
    /// </summary>
    public partial class PyEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public PyEditorControlWPF()
        {
            InitializeComponent();
        }

        protected DataflowItemDataPyScript CurrentInstance => (DataflowItemDataPyScript)Action;

        private void PyEditorWPF_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.ScriptText = PyEditorWpf.Text;
        }

        private void PyEditorControlWPF_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Because the flag is set while the text is assigned, the starter template shown for
            // an empty script is not written to the action; ScriptText stays empty until the user
            // edits.
            _ModifiedByRefresh = true;

            // The template explains that data arrives in the Input dataframe and gives sample
            // calls for dataframe output and plot output.
            PyEditorWpf.Text = (string.IsNullOrEmpty(CurrentInstance.ScriptText)
                ? "############################################################\n" +
                  "#1. Use \"Input\" dataframe to access data in the code below.\n" +
                  "############################################################\n" +
                  "\n" +
                  "#Dataframe Output Sample Code.\n" +
                  "LorlaviaOutput(Input,\"OutputDf\")\n" +
                  "\n" +
                  "#Plot code here.\n" +
                  "\n" +
                  "#Plot Output Sample Code.\n" +
                  "LorlaviaPlot(plt,\"Plot\")\n"
                : CurrentInstance.ScriptText);

            _ModifiedByRefresh = false;
        }
    }

    /// <summary>
    /// Forwards to the provider registered for UserControl, so type queries and instance creation
    /// behave as they do for UserControl.
    /// </summary>
    public class AbstractCommunicatorProvider : TypeDescriptionProvider
    {
        public AbstractCommunicatorProvider()
            : base(TypeDescriptor.GetProvider(typeof(UserControl)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            return typeof(UserControl);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes,
            object[] args)
        {
            // Whatever type is requested, a UserControl is created.
            objectType = typeof(UserControl);
            return base.CreateInstance(provider, objectType, argTypes, args);
        }
    }
}
