/*
 * Binds an editor panel to a flow action that holds web-portal connection details and transaction
 * fields. Each text box's TextChanged handler writes its value straight into Action, and
 * RefreshView copies Action back into the boxes. The Recent combo is filled from the user's
 * recent-items list stored under MruTagName, with each entry parsed from XML into a WebPortalInfo.
 * Picking one overwrites the connection fields on Action and refreshes the view. The _Suspended
 * flag keeps the combo handler idle while the list is rebuilt.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public partial class AddUpdateSubmissionTransactionControl : FlowActionControlBase
    {
        /// <summary>
        /// Typed view of the base Action; the as-cast yields null when the base holds an action of
        /// another type.
        /// </summary>
        public IFlowItemDataAddUpdateSubmissionTransaction Action
        {
            get { return base.Action as IFlowItemDataAddUpdateSubmissionTransaction; }
            set { base.Action = value; }
        }
        
        /// <summary>
        /// Key for the recent-connections list; it defaults to a localized string.
        /// </summary>
        private string _MruTagName = Localizable.Strings.WebPortalConnection;

        /// <summary>
        /// Handlers are attached only after InitializeComponent has created the controls.
        /// FillRecentCombo runs last, so the combo is already filled using the default tag when
        /// construction ends.
        /// </summary>
        public AddUpdateSubmissionTransactionControl()
        {
            InitializeComponent();
            textBoxApiUrl.TextChanged += TextBoxApiUrl_TextChanged;
            textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
            textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
            textBoxTransactionID.TextChanged += TextBoxTransactionID_TextChanged;
            textBoxInterchangeControlNumber.TextChanged += TextBoxInterchangeControlNumber_TextChanged;
            textBoxFunctionGroupControlNumber.TextChanged += TextBoxFunctionGroupControlNumber_TextChanged;
            textBoxTransactionSetControlNumber.TextChanged += TextBoxTransactionSetControlNumber_TextChanged;
            textBoxTransactionSetID.TextChanged += TextBoxTransactionSetID_TextChanged;
            textBoxText.TextChanged += TextBoxText_TextChanged;
            comboBoxRecent.SelectedIndexChanged += ComboBoxRecent_SelectedIndexChanged;
            FillRecentCombo();
        }

        private void ComboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing and refilling the combo can raise this event, so it is ignored while
            // FillRecentCombo runs.
            if (_Suspended)
            {
                return;
            }

            // Only WebPortalInfo items are applied; the three connection fields go into Action
            // first, then RefreshView shows them in the boxes.
            if(comboBoxRecent.SelectedItem is WebPortalInfo)
            {
                var item = comboBoxRecent.SelectedItem as WebPortalInfo;
                Action.ApiUrl = item.Url;
                Action.UserName = item.UserName;
                Action.Password = item.Password;

                RefreshView();
            }
        }

        private void TextBoxText_TextChanged(object sender, EventArgs e)
        {
            Action.Content = textBoxText.Text;
        }

        private void TextBoxTransactionSetID_TextChanged(object sender, EventArgs e)
        {
            Action.TransactionSetId = textBoxTransactionSetID.Text;
        }

        /// <summary>
        /// Empty, non-numeric or out-of-range text stores 0. For example, "42" stores 42, while ""
        /// or "12a" both store 0. The same rule applies to the other three numeric fields.
        /// </summary>
        private void TextBoxTransactionSetControlNumber_TextChanged(object sender, EventArgs e)
        {
            if (long.TryParse(textBoxTransactionSetControlNumber.Text, out long result))
            {
                Action.TransactionSetControlNumber = result;
            }
            else
            {
                Action.TransactionSetControlNumber = 0;
            }
        }

        private void TextBoxFunctionGroupControlNumber_TextChanged(object sender, EventArgs e)
        {
            if(long.TryParse(textBoxFunctionGroupControlNumber.Text, out long result))
            {
                Action.FunctionGroupControlNumber = result;
            }
            else
            {
                Action.FunctionGroupControlNumber = 0;
            }
        }

        private void TextBoxInterchangeControlNumber_TextChanged(object sender, EventArgs e)
        {
            if(long.TryParse(textBoxInterchangeControlNumber.Text, out long result))
            {
                Action.InterchangeControlNumber = result;
            }
            else
            {
                Action.InterchangeControlNumber = 0;
            }
        }

        private void TextBoxTransactionID_TextChanged(object sender, EventArgs e)
        {
            if(long.TryParse(textBoxTransactionID.Text, out long result))
            {
                Action.TransactionId = result;
            }
            else
            {
                Action.TransactionId = 0;
            }
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            Action.Password = textBoxPassword.Text;
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            Action.UserName = textBoxUserName.Text;
        }

        private void TextBoxApiUrl_TextChanged(object sender, EventArgs e)
        {
            Action.ApiUrl = textBoxApiUrl.Text;
        }

        /// <summary>
        /// Each Text assignment here raises that box's TextChanged handler, which writes the same
        /// value back into Action. A zero number is shown as an empty box, and an empty box parses
        /// back to 0, so the two forms round-trip to the same value.
        /// </summary>
        protected override void RefreshView()
        {
            textBoxApiUrl.Text = Action.ApiUrl;
            textBoxUserName.Text = Action.UserName;
            textBoxPassword.Text = Action.Password;

            textBoxTransactionID.Text = Action.TransactionId == 0 ? string.Empty : Action.TransactionId.ToString();
            textBoxInterchangeControlNumber.Text = Action.InterchangeControlNumber == 0 ? string.Empty : Action.InterchangeControlNumber.ToString();
            textBoxFunctionGroupControlNumber.Text = Action.FunctionGroupControlNumber == 0 ? string.Empty : Action.FunctionGroupControlNumber.ToString();
            textBoxTransactionSetControlNumber.Text = Action.TransactionSetControlNumber == 0 ? string.Empty : Action.TransactionSetControlNumber.ToString();
            textBoxTransactionSetID.Text = Action.TransactionSetId;
            textBoxText.Text = Action.Content;
        }

        /// <summary>
        /// Setting the tag rebuilds the combo from the list stored under the new tag.
        /// </summary>
        public string MruTagName
        {
            get { return _MruTagName; }
            set
            {
                _MruTagName = value;
                FillRecentCombo();
            }
        }

        /// <summary>
        /// Rebuilds the combo items from scratch; any selection made earlier is lost.
        /// </summary>
        private void FillRecentCombo()
        {
            _Suspended = true;
            comboBoxRecent.Items.Clear();
            // Each recent entry is read through connection.Name, which is parsed as XML below.
            var mruItems = JaldaLinContext.UserContext.GetListForDisplay(MruTagName);
            foreach (var connection in mruItems)
            {
                WebPortalInfo info;
                // An entry whose XML does not parse into a WebPortalInfo is skipped without
                // notice, so the combo can hold fewer items than the stored list.
                try
                {
                    info = (WebPortalInfo)XmlConverter.XmlToClassObject(connection.Name, typeof(WebPortalInfo));
                    comboBoxRecent.Items.Add(info);
                }
                catch
                {
                    // ignored
                }

            }

            // The combo shows each item's DisplayText property rather than its ToString result.
            comboBoxRecent.DisplayMember = "DisplayText";
            _Suspended = false;
        }

        /// <summary>
        /// Calls the base first, then replaces the labels' designer text with localized strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label3.Text = Localizable.Controls.labelRecent;
            lblApiUrl.Text = Localizable.Controls.labelAPIURL;
            lblUserName.Text = Localizable.Controls.UserName;
            lblPassword.Text = Localizable.Controls.Password;
            lblICN.Text = Localizable.Controls.labelInterchangeControlNumber;
            lblFGCN.Text = Localizable.Controls.labelFunctionGroupControlNumber;
            lblTID.Text = Localizable.Controls.labelTransactionSetID;
            label1.Text = Localizable.Controls.labelTransactionID;
            label2.Text = Localizable.Controls.labelText;
        }
    }
    /// <summary>
    /// Abstract base for commands bound to this control. The constructor that takes a control fixes
    /// Category and uses the concrete subclass's type name as Name. The parameterless constructor
    /// leaves the control reference null.
    /// </summary>
    internal abstract class AddUpdateSubmissionTransactionControlCommands : CommandBase
    {
        public AddUpdateSubmissionTransactionControlCommands()
        {
        }

        public AddUpdateSubmissionTransactionControlCommands(AddUpdateSubmissionTransactionControl control)
        {
            Category = "AddUpdateSubmissionTransaction";
            AddUpdateSubmissionTransactionControl = control;
            Name = GetType().Name;
        }

        public AddUpdateSubmissionTransactionControl AddUpdateSubmissionTransactionControl { get; set; }

    }
}
