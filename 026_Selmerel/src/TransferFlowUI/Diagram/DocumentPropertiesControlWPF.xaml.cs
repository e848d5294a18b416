/*
 * Shows the description of the selected IDE document in a properties panel and lets the user edit
 * it. The constructor subscribes to the IDE's selected-document event. The handler keeps the
 * selected document's instance only when the document is a persistable window whose instance
 * provides a description, and switches dock windows based on the AI flow licence. Otherwise it
 * clears the instance and hides the properties browser. RefreshView wraps the kept instance in a
 * view model that becomes the DataContext, so edits pass straight through to the document.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using System.Windows;
using System.Windows.Controls;


namespace Selmerel.TransferFlowUI.Diagram
{
    /// <summary>
    /// Interaction logic for DocumentPropertiesControlWPF.xaml
    /// </summary>
    public partial class DocumentPropertiesControlWPF : BaseUserControlWPF
    {

        public DocumentPropertiesControlWPF()
        {
            InitializeComponent();
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;

        }

        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // The document must be persistable and its instance must provide a description; any
            // other selection, including none, falls through to the clearing branch at the end.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowPersistableBaseWPF currentDocument)
            {
                if (currentDocument.CurrentInstance is IProvidesDocumentDescription currentInstance)
                {
                    CurrentInstance = currentInstance;

                    var isAiFlowLicensed = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow");
                    // The insights window is only re-activated when the licence allows it and it
                    // is already visible.
                    var isSelmerelInsightsVisible = isAiFlowLicensed && IdeManager.Instance.IsDockableWindowVisible("SelmerelInsights");

                    // The properties browser is activated only when licensed and the project
                    // explorer is hidden. For example, a licensed user with the explorer open gets
                    // no activation here.
                    if (!IdeManager.Instance.IsDockableWindowVisible("ProjectExplorer") && isAiFlowLicensed)
                    {
                        DockWindows.Activate("PropertiesBrowser", true);
                    }

                    if (isSelmerelInsightsVisible)
                    {
                        DockWindows.Activate("SelmerelInsights", true);
                    }
                    // Returning here skips the clearing and hiding below.
                    return;
                }
            }
            CurrentInstance = null;
            DockWindows.Hide("PropertiesBrowser");
        }

        public DocumentDescriptionViewModel ViewModel { get; private set; }

        protected override void RefreshView()
        {
            base.RefreshView();

            // With no usable instance the control is disabled, but the previous ViewModel and
            // DataContext are left in place.
            if (CurrentInstance is not IProvidesDocumentDescription instance)
            {
                IsEnabled = false;
                return;
            }

            IsEnabled = true;
            // A fresh view model is built on every refresh around the current instance.
            ViewModel = new DocumentDescriptionViewModel(instance);
            DataContext = ViewModel;
        }
    }



    /// <summary>
    /// Reads and writes the description through the wrapped instance rather than keeping its own
    /// copy.
    /// </summary>
    public class DocumentDescriptionViewModel : ViewModelBase
    {
        private string description;

        public IProvidesDocumentDescription DocumentDescription { get; }

        public DocumentDescriptionViewModel(IProvidesDocumentDescription description)
        {
            DocumentDescription = description;
        }

        public string Description
        {
            get
            {
                return DocumentDescription.GetDescription();
            }
            set
            {
                // The old value is read before the write, and the new value is read back
                // afterwards, so the change notification carries what the instance actually
                // stored.
                var oldValue = Description;
                DocumentDescription.SetDescription(value);
                OnPropertyChanged(oldValue, Description);
            }
        }
    }
}
