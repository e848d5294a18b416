/*
 * Lets the user pick a message version and an EDI message for the EdiTransactionOptions held as
 * CurrentInstance. RefreshView fills the version list from the dialect and selects the stored
 * version. It then fills the message list for that version from an EdiPersister built on the
 * partner's dialect and repository path. Both lists are disabled and left unfilled when
 * PartnerFilePath is empty. Changing the version refills the messages, and picking a message
 * writes its ID, repository type and version back. The fill methods save and restore _refreshing,
 * so they work both inside RefreshView and when called from a handler.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for EdiDocumentOptionsWithMessageControlWPF.xaml
    /// </summary>
    public partial class EdiDocumentOptionsWithMessageControlWPF : BaseDataFlowItemEditorControlWPF
    {
        #region Contructors

        public EdiDocumentOptionsWithMessageControlWPF()
        {
            InitializeComponent();
            SubscribeToEventHandlers();
            // Subscribing removes each handler before adding it, so a repeated Loaded never
            // attaches it twice.
            Loaded += (s, e) => SubscribeToEventHandlers();
        }

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            comboBoxMessage.SelectionChanged -= ComboBoxMessage_SelectionChanged;
            comboBoxVersion.SelectionChanged -= ComboBoxVersion_SelectionChanged;
            // Also detaches itself from Unloaded; the next SubscribeToEventHandlers reattaches it.
            Unloaded -= UnsubscribeToEventHandlers;
        }

        private void SubscribeToEventHandlers()
        {
            comboBoxMessage.SelectionChanged -= ComboBoxMessage_SelectionChanged;
            comboBoxMessage.SelectionChanged += ComboBoxMessage_SelectionChanged;
            comboBoxVersion.SelectionChanged -= ComboBoxVersion_SelectionChanged;
            comboBoxVersion.SelectionChanged += ComboBoxVersion_SelectionChanged;
            Unloaded -= UnsubscribeToEventHandlers;
            Unloaded += UnsubscribeToEventHandlers;
        }

        #endregion

        #region Event handling

        private void ComboBoxVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_refreshing)
            {
                return;
            }

            if (comboBoxVersion.SelectedItem != null)
            {
                // If the item is not a string, the as cast yields null and null is stored as the
                // version.
                var version = comboBoxVersion.SelectedItem as string;

                EdiTransactionOptions.MessageVersion = version;
            }

            // The message list is refilled from MessageVersion even when no version is selected.
            FillMessageOptions();

            ValueChanged = true;
        }

        private void ComboBoxMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_refreshing)
            {
                return;
            }

            if (comboBoxMessage.SelectedItem != null)
            {
                var selectedInfo = (EdiItemInfo)comboBoxMessage.SelectedItem;

                EdiTransactionOptions.Message = selectedInfo.ID;
                EdiTransactionOptions.RepositoryType = selectedInfo.RepositoryType;
                // The message's own version overwrites MessageVersion, but the version combo is
                // not reselected here.
                EdiTransactionOptions.MessageVersion = selectedInfo.Version;
            }

            ValueChanged = true;
        }
        #endregion

        /// <summary>
        /// Property name on EdiItemInfo that the message combo displays.
        /// </summary>
        private const string DisplayName = "DisplayName";
        private bool _refreshing;

        public bool ValueChanged { get; set; }

        public EdiTransactionOptions EdiTransactionOptions
        {
            get => (EdiTransactionOptions)CurrentInstance;
            set => CurrentInstance = value;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            _refreshing = true;

            FillVersions();

            FillMessageOptions();

            _refreshing = false;
        }


        /// <summary>
        /// Fills control with EDI messages
        /// </summary>
        public void FillMessageOptions()
        {
            // Calls ToString on PartnerFilePath, so PartnerFilePath itself must not be null.
            comboBoxMessage.IsEnabled = !string.IsNullOrEmpty(EdiTransactionOptions.PartnerFilePath.ToString());
            if (string.IsNullOrEmpty(EdiTransactionOptions.PartnerFilePath.ToString()))
            {
                return;
            }

            // Restoring the previous value rather than false keeps RefreshView's suppression in
            // force when called from there.
            var oldRefeshingValue = _refreshing;
            _refreshing = true;
            comboBoxMessage.ItemsSource = null;
            var messages = GetMessages(EdiTransactionOptions.MessageVersion);
            comboBoxMessage.ItemsSource = messages;
            comboBoxMessage.DisplayMemberPath = DisplayName;
            SetCurrentMessage();
            _refreshing = oldRefeshingValue;
        }
        
        private IEnumerable<EdiItemInfo> GetMessages(string version)
        {
            // A null custom repository path is passed to EdiPersister as an empty string; ToList
            // gives the combo a fixed list.
            string repoPath = EdiTransactionOptions.Partner.CustomRepositoryPath ?? "";

            return new EdiPersister(EdiTransactionOptions.Partner.EdiDialectType.ToString(), version,
                    repoPath, true)
                .GetMessageInfos(false)
                .ToList();
        }

        /// <summary>
        /// Builds one EdiItemInfo per inbound transaction of the partner's dialect setting, taking
        /// ID, repository type, version and description from the transaction's local data.
        /// </summary>
        protected virtual List<EdiItemInfo> GetMessagesFromMap()
        {
            List<EdiItemInfo> infoList = new();
            foreach (var transaction in EdiTransactionOptions.Partner.DialectSetting.InboundTransactions)
            {
                infoList.Add(new EdiItemInfo()
                {
                    ID = transaction.GetLocalTxnId(),
                    RepositoryType = transaction.GetLocalEdiRepositoryType(),
                    Version = transaction.LocalTxnVersion,
                    Description = transaction.GetLocalTxnDescription()
                });
            }

            return infoList;
        }

        /// <summary>
        /// Set current EDI message
        /// </summary>
        private void SetCurrentMessage()
        {
            // Index is nullable so that no match yields a default tuple with a null Index rather
            // than 0. For items A, B, C with B matching on ID, repository type and version, the
            // index is 1; with no match, the selection is cleared to -1.
            var messageIndex = comboBoxMessage.Items.Cast<EdiItemInfo>()
                .Select((item, index) => (Item: item, Index: (int?)index))
                .FirstOrDefault(x => x.Item.ID == EdiTransactionOptions.Message && x.Item.RepositoryType == EdiTransactionOptions.RepositoryType && x.Item.Version == EdiTransactionOptions.MessageVersion).Index;

            comboBoxMessage.SelectedIndex = messageIndex ?? -1;
        }

        /// <summary>
        /// Set Selected Version
        /// </summary>
        private void SetCurrentVersion()
        {
            // When no message version is stored, the transaction Version is written into the
            // options as a fallback during the refresh.
            if (string.IsNullOrEmpty(EdiTransactionOptions.MessageVersion))
            {
                EdiTransactionOptions.MessageVersion = EdiTransactionOptions.Version;
            }

            try
            {
                // IndexOf gives -1 when the version is not in the list; any exception also clears
                // the selection.
                comboBoxVersion.SelectedIndex = comboBoxVersion.Items.IndexOf(EdiTransactionOptions.MessageVersion);
            }
            catch
            {
                comboBoxVersion.SelectedIndex = -1;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelMessage.Content = Localizable.Controls.EdiDocumentOptionsWithMessageControl_labelMessage_Text;
        }

        public virtual void FillVersions()
        {
            comboBoxVersion.IsEnabled = !string.IsNullOrEmpty(EdiTransactionOptions.PartnerFilePath.ToString());
            if (string.IsNullOrEmpty(EdiTransactionOptions.PartnerFilePath.ToString()))
            {
                return;
            }

            var oldRefreshingValue = _refreshing;
            _refreshing = true;
            comboBoxVersion.ItemsSource = null;
            // The versions come from the options' Dialect, while the messages use the partner's
            // dialect type.
            var versions = EdiPersister.GetDialectInfo(EdiTransactionOptions.Dialect)
                .Versions;

            comboBoxVersion.ItemsSource = versions;
            SetCurrentVersion();
            _refreshing = oldRefreshingValue;
        }
    }
}
