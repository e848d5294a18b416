/*
 * Edits the parse-fully settings of EDI transaction options: whether to parse fully, whether to
 * show the error collection, and which message to use for the current version. The _Refreshing
 * flag keeps handlers from writing back into Options while code updates the controls. Messages
 * come from an EdiPersister built from the partner's dialect, the version and the repository path.
 * The stored message is selected again by matching its ID, repository type and version.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Controls
{
    public partial class EdiSourceParseFullyControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// True while code fills or refreshes the controls; handlers that write into Options return
        /// early while it is set.
        /// </summary>
        protected bool _Refreshing;

        public EdiTransactionOptions Options
        {
            get => (EdiTransactionOptions)CurrentInstance;
            set
            {
                var option = value;
                // The value itself is modified, so a missing FileContext is filled from the
                // designer's document context before the options are stored.
                if (option.FileContext == null)
                    option.FileContext = DesignerContext?.DocumentContext;
                CurrentInstance = value;
            }
        }

        public EdiSourceParseFullyControlWPF()
        {
            InitializeComponent();

            SubscribeToEventHanlders();
            SetComboBoxMessageVisibility();

            Unloaded += UnsubscribeToEventHanlders;
            // Detaching before attaching keeps a Load, including the first one after the
            // constructor, from doubling the handlers.
            Loaded += (s, e) => { UnsubscribeToEventHanlders(s, e); SubscribeToEventHanlders(); };
        }

        private void UnsubscribeToEventHanlders(object sender, System.Windows.RoutedEventArgs e)
        {
            comboBoxMessage.SelectionChanged -= ComboBoxMessage_SelectedIndexChanged;
            checkboxShowErrorCollection.Click -= CheckboxShowErrorCollectionOnCheckedChanged;
            checkBoxParseFully.Click -= checkBoxParseFully_CheckedChanged;
        }

        private void SubscribeToEventHanlders()
        {
            comboBoxMessage.SelectionChanged += ComboBoxMessage_SelectedIndexChanged;
            checkboxShowErrorCollection.Click += CheckboxShowErrorCollectionOnCheckedChanged;
            checkBoxParseFully.Click += checkBoxParseFully_CheckedChanged;
        }

        private void CheckboxShowErrorCollectionOnCheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            Options.ShowErrorCollection = checkboxShowErrorCollection.IsChecked.Value;
        }

        private void ComboBoxMessage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // A cleared selection leaves the previous message values in Options unchanged.
            if (comboBoxMessage.SelectedItem != null)
            {
                var item = (EdiItemInfo)comboBoxMessage.SelectedItem;
                Options.Message = item.ID;
                Options.RepositoryType = item.RepositoryType;
                Options.MessageVersion = item.Version;
            }
        }

        private void checkBoxParseFully_CheckedChanged(object sender, EventArgs e)
        {
            // Visibility is updated before the guard so it tracks the checkbox even during a
            // refresh.
            SetComboBoxMessageVisibility();

            if (_Refreshing)
                return;

            Options.IsParseFully = checkBoxParseFully.IsChecked.Value;
            FillMessageOptions();
        }

        private void SetComboBoxMessageVisibility()
        {
            var visibility = checkBoxParseFully.IsChecked.Value
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;

            // All three message controls are shown or collapsed together.
            comboBoxMessage.Visibility = labelMessageCombobox.Visibility = checkboxShowErrorCollection.Visibility = visibility;
        }

        internal void FillMessageOptions()
        {
            // The previous flag is restored at the end, so a call from RefreshView leaves
            // _Refreshing true until RefreshView finishes.
            var saveRefreshing = _Refreshing;
            _Refreshing = true;

            comboBoxMessage.ItemsSource = null;
            var messages = GetMessages(Options.Version, true);

            comboBoxMessage.ItemsSource = messages;
            comboBoxMessage.DisplayMemberPath = "DisplayName";

            SetCurrentMessage();

            _Refreshing = saveRefreshing;
        }

        private void SetCurrentMessage()
        {
            // Example: if the item at index 2 matches Options.Message, RepositoryType and Version,
            // SelectedIndex becomes 2; with no match it becomes -1.
            var currentIndex = comboBoxMessage.Items.Cast<EdiItemInfo>()
                                               .Select((item, index) => new { item, index })
                                               .FirstOrDefault(x => x.item.ID == Options.Message &&
                                                                    x.item.RepositoryType == Options.RepositoryType &&
                                                                    x.item.Version == Options.Version)?.index;

            comboBoxMessage.SelectedIndex = currentIndex ?? -1;

            if (currentIndex == null) // message not found, set comboBox to display empty
            {
                // An empty or null list also ends here, which clears the stored message.
                comboBoxMessage.Text = string.Empty;  
                Options.Message = null;
            }
        }

        private List<EdiItemInfo> GetMessages(string version, bool includeCustom)
        {
            // With a partner profile, no list is given when the partner is the default or the
            // partner file is not an EDITRPPROFILE file; the combo box is then empty.
            if (Options.UsePartnerProfile)
            {
                if (Options.IsPartnerDefault || Options.PartnerFilePath.ToString().GetFileType() != FileType.EDITRPPROFILE)
                {
                    return null;
                }
            }

            // A null custom repository path is passed as an empty string.
            var repositoryPath = Options.Partner.CustomRepositoryPath ?? "";
            var persister = new EdiPersister(Options.Partner.EdiDialectType.ToString(), version, repositoryPath, true);
            return persister.GetMessageInfos(false).ToList();
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Set after base.RefreshView, so the checkbox assignments and the message fill below
            // do not write back into Options.
            _Refreshing = true;

            checkBoxParseFully.IsChecked = Options.IsParseFully;
            checkboxShowErrorCollection.IsChecked = Options.ShowErrorCollection;

            SetComboBoxMessageVisibility();
            FillMessageOptions();

            _Refreshing = false;
        }
    }
}
