/*
 * Edits the vector database connection of a dataflow item. The provider list holds every
 * VectorDbProviderType value except NullProvider. The recent list is built from MRU entries that
 * are deserialized from XML. Choosing a provider puts a provider-specific child editor into the
 * panel, and credential checks and connection tests are handed to that child. CanMoveNext runs the
 * steps in order: it copies the connection into lookup reader options, verifies and tests the
 * connection, and only on success records it in the MRU list.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.Localization;

using ComboBox = System.Windows.Controls.ComboBox;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for VectorDbConnectionControlWpf.xaml
    /// </summary>
    public partial class VectorDbConnectionControlWpf : BaseDataFlowItemEditorControlWPF
    {
        private bool _Refreshing;

        public IHasVectorDbInfo currentInstance
        {
            // The first read casts Action and caches the result. If Action does not implement
            // IHasVectorDbInfo, the cast throws InvalidCastException.
            get => _currentInstance ??= (IHasVectorDbInfo)Action;
            set
            {
                // Assigning null is ignored, so the cached instance stays and no refresh runs.
                if (value == null)
                {
                    return;
                }

                _currentInstance = value;
                RefreshView();
            }
        }

        private IHasVectorDbInfo _currentInstance;

        /// <summary>
        /// Holds the provider editor currently shown, and VerifyCredentials and TestConnection
        /// dispatch on it. It is replaced only when a known provider is selected; the default
        /// branch clears the panel but leaves the field unchanged.
        /// </summary>
        private BaseDataFlowItemEditorControlWPF control;

        /// <summary>
        /// The `new` modifier hides the base member of the same name. This value is the key under
        /// which connections are both stored and listed in the MRU.
        /// </summary>
        public new string MruTagName = "VectorDbConnection";

        public VectorDbConnectionControlWpf()
        {
            InitializeComponent();
            // Both lists are filled before the SelectionChanged handlers are attached, so the
            // initial filling runs without them.
            FillRecentComboBox();
            FillProviderComboBox();
            comboBoxProvider.SelectionChanged += ComboBoxProvider_SelectedIndexChanged;
            comboBoxRecentlyUsed.SelectionChanged += comboBoxRecentlyUsed_SelectedIndexChanged;
        }

        private bool _setModernUi;

        public bool SetModernUi
        {
            get => _setModernUi;
            set => _setModernUi = value;
        }

        protected override void RefreshView()
        {
            _Refreshing = true;
            base.RefreshView();

            labelProvider.Content = currentInstance.VectorDatabaseInfo.ProviderType.ToString();
            comboBoxProvider.SelectedItem = currentInstance.VectorDatabaseInfo.ProviderType;
            // Called explicitly because assigning the provider that is already selected raises no
            // SelectionChanged, yet the child editor must still be rebuilt for the current
            // instance.
            SetProviderControl();

            _Refreshing = false;
        }

        private void ComboBoxProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetProviderControl();
        }

        private void SetProviderControl()
        {
            // The switch matches on the selected enum value. Only Pinecone builds an editor; a
            // null selection or any other provider just empties the panel.
            switch (comboBoxProvider.SelectedItem)
            {
                case VectorDbProviderType.Pinecone:
                    control = new PineconeConnectionControl
                    {
                        VectorDbInfo = currentInstance?.VectorDatabaseInfo,
                        SetModernUi = SetModernUi
                    };
                    // Writes the choice back so the model follows the combo box.
                    currentInstance.VectorDatabaseInfo.ProviderType = VectorDbProviderType.Pinecone;
                    break;

                default:
                    panelControl.Children.Clear();
                    return;
            }

            AddControlToPanel(control);
        }

        /// <summary>
        /// With no editor, the method shows a message and fails. A Pinecone editor does its own
        /// check. Any other editor type passes.
        /// </summary>
        public bool VerifyCredentials()
        {
            if (control is null)
            {
                InfoBoxWPF.Show(Localizable.Messages.PleaseSelectAnyVectorDbProvider.Text);
                return false;
            }

            if (control is PineconeConnectionControl p)
            {
                return p.VerifyCredentials();
            }

            return true;
        }

        private void AddControlToPanel(BaseDataFlowItemEditorControlWPF control)
        {
            // The panel's width is copied onto the editor before it is swapped in.
            control.Width = this.panelControl.Width;
            this.panelControl.Children.Clear();
            this.panelControl.Children.Add(control);
        }

        public void FillRecentComboBox()
        {
            // Each MRU entry stores the serialized VectorDatabaseInfo in Description and the
            // display text in Name. Entries whose XML does not deserialize are skipped silently.
            comboBoxRecentlyUsed.Items.Clear();
            var items = JaldaLinContext.UserContext.GetListForDisplay(MruTagName);

            foreach (var item in items)
            {
                try
                {
                    var objConnectionInfo = (VectorDatabaseInfo)XmlConverter.XmlToClassObject(item.Description, typeof(VectorDatabaseInfo));
                    // Items are anonymous objects, so DisplayMemberPath and SelectedValuePath
                    // below bind to their Text and Value properties.
                    comboBoxRecentlyUsed.Items.Add(new { Value = objConnectionInfo, Text = item.Name });
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            comboBoxRecentlyUsed.DisplayMemberPath = "Text";
            comboBoxRecentlyUsed.SelectedValuePath = "Value";
        }

        private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The anonymous item type cannot be named, so Value is read by reflection. The result
            // is null when nothing is selected.
            var context = comboBoxRecentlyUsed.SelectedItem?.GetType().GetProperty("Value")?.GetValue(comboBoxRecentlyUsed.SelectedItem, null) as VectorDatabaseInfo;

            if (context is null)
                return;

            currentInstance.VectorDatabaseInfo = context;
            // The recalled connection is used without its stored index name.
            currentInstance.VectorDatabaseInfo.IndexName = string.Empty;
            RefreshView();
        }

        /// <summary>
        /// A token longer than 5 characters keeps its first and last 3 characters around 16
        /// asterisks; for example "abcdefgh" becomes "abc****************fgh". Null or shorter
        /// tokens are returned unchanged.
        /// </summary>
        public string MinimizeTokenDisplay(string token)
        {
            var newToken = string.Empty;
            if (token?.Length > 5)
            {
                newToken = token.Substring(0, 3) + "****************" + token.Substring(token.Length - 3);
            }
            else
            {
                newToken = token;
            }

            return newToken;
        }

        public void SaveVectorConnectionMru()
        {
            var dbConn = currentInstance.VectorDatabaseInfo;

            // A connection with no provider is not recorded.
            if (dbConn.ProviderType == VectorDbProviderType.NullProvider)
                return;

            var mruDescription = $"Provider:{EnumProcessor.GetDescription(dbConn.ProviderType)}; " +
                                 $"Environment:{dbConn.Enviroment}; " +
                                 $"ApiKey:{MinimizeTokenDisplay(dbConn.VectorDbAuthentication.AccessToken)};";

            // The description is only the readable summary with the masked key, while the XML
            // holds the whole serialized object that FillRecentComboBox later restores.
            var xml = XmlConverter.ClassObjectToXml(dbConn, null, null);

            JaldaLinContext.UserContext.AddMruInstance(MruTagName, mruDescription, xml, null, null);
        }

        private void FillProviderComboBox()
        {
            this.comboBoxProvider.Items.Clear();
            foreach (VectorDbProviderType type in Enum.GetValues(typeof(VectorDbProviderType)))
            {
                if (type is VectorDbProviderType.NullProvider)
                {
                    continue;
                }

                comboBoxProvider.Items.Add(type);
            }
        }

        /// <summary>
        /// Without a Pinecone editor, the test counts as passed.
        /// </summary>
        public bool TestConnection()
        {
            switch (control)
            {
                case PineconeConnectionControl p:
                    return p.TestConnection();

                default:
                    return true;
            }
        }

        public bool CanMoveNext()
        {
            // The lookup's reader options are pointed at the connection before verification, so
            // they already hold it when the checks run.
            SetVectorDbInfo();

            if (!VerifyCredentials() || !TestConnection())
            {
                return false;
            }

            SaveVectorConnectionMru();

            return true;
        }

        private void SetVectorDbInfo()
        {
            // Only lookup items carry reader options to update; all other actions are left alone.
            if (Action is not DataflowItemDataVectorDbLookup dbLookup)
            {
                return;
            }

            dbLookup.ReaderOptions.VectorDbInfo = dbLookup.VectorDatabaseInfo;
        }
    }
}
