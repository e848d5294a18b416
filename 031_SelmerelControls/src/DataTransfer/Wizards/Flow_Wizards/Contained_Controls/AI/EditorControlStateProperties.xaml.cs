/*
 * Binds a single checkbox-style setting of an AI flow state item to the XAML view. The
 * UseClusterMasterPrompt property reads and writes straight through to the item template and
 * raises PropertyChanged so the view updates. A refresh clears the embedded template editor and
 * puts it in read-only mode.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.BaseControls;
using Selmerel.Localization;
using System.ComponentModel;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.AI
{
    /// <summary>
    /// Interaction logic for EditorControlStateProperties.xaml
    /// </summary>
    public partial class EditorControlStateProperties : BaseDataFlowItemEditorControlWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// Recast from Action on every access, so it always reflects the current item and throws
        /// InvalidCastException if Action is another type.
        /// </summary>
        private AiFlowItemDataState _itemData => (AiFlowItemDataState)Action;
        public event PropertyChangedEventHandler? PropertyChanged;
        public bool UseClusterMasterPrompt
        {
            get { return _itemData.Template.UseClusterMasterPrompt; }
            set
            {
                _itemData.Template.UseClusterMasterPrompt = value;
                // CallerMemberName fills in "UseClusterMasterPrompt", so bindings to this property
                // refresh.
                OnPropertyChanged();
            }
        }
        public EditorControlStateProperties()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties.
            DataContext = this;
        }

        /// <summary>
        /// Shows no template instance and blocks editing in the embedded editor.
        /// </summary>
        protected override void RefreshView()
        {
            templateEditor.CurrentInstance = null;
            templateEditor.IsReadOnlyMode = true;
        }
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));    
        }
    }
}
