/*
 * Binds a NotificationEmail object to a WinForms control, in both directions. Assigning the
 * NotificationEmail property copies the object's values into the check boxes, radio buttons, text
 * box and attachment list while _Refreshing is set. Each change handler writes one property back,
 * unless a refresh is running. AddAttachmentTokens fills the attachment rows and should run before
 * the object is assigned, so that RefreshView can check the rows named in its tokens. The enable
 * check box turns the other inputs on or off through SetControlState.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
    
namespace Selmerel.WindowsControls
{
    /// <summary>
    /// A user control for configuring job notification email.
    /// </summary>
public class NotificationEmailControl : BaseUserControl
    {
        /// <summary>
        /// Object being edited. Every handler past its _Refreshing check writes into it, and so
        /// does SetControlState, so it must be non-null before the user changes anything.
        /// </summary>
        private NotificationEmail _NotificationEmail;
        /// <summary>
        /// True only while RefreshView copies the object into the controls. Handlers return early
        /// on it, so programmatic changes are not written back into the object they came from.
        /// </summary>
        private bool _Refreshing;

        /// <summary>
        /// Designer container, disposed in Dispose when it is non-null.
        /// </summary>
        private IContainer components;
        private CheckBox checkBoxEnableNotification;
        private GroupBox groupBoxWhen;
        private RadioButton radioButtonWhenJobStarts;
        private RadioButton radioButtonWhenJobEnds;
        private RadioButton radioButtonBoth;
        private CheckBox checkBoxNotifyOnlyOnError;
        private GroupBox groupBoxNotificationContentType;
        private RadioButton radioButtonDetailed;
        private RadioButton radioButtonSummary;
        private TextBox textBoxEmailAddresses;
        private Label labelEmailAddresses;
        private Label label1;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationEmailControl"/> class.
        /// </summary>
        public NotificationEmailControl()
        {
            InitializeComponent();

            // When DesignMode is true, no handlers are attached, so the controls never write to a
            // NotificationEmail.
            if (DesignMode)
            {
                return;
            }

            checkBoxEnableNotification.CheckedChanged += checkBoxEnableNotification_CheckedChanged;
            checkBoxNotifyOnlyOnError.CheckedChanged += checkBoxNotifyOnlyOnError_CheckedChanged;
            radioButtonWhenJobStarts.CheckedChanged += radioButtonWhenJobStarts_CheckedChanged;
            radioButtonWhenJobEnds.CheckedChanged += radioButtonWhenJobEnds_CheckedChanged;
            radioButtonBoth.CheckedChanged += radioButtonBoth_CheckedChanged;
            radioButtonDetailed.CheckedChanged += radioButtonDetailed_CheckedChanged;
            radioButtonSummary.CheckedChanged += radioButtonSummary_CheckedChanged;
            textBoxEmailAddresses.TextChanged += textBoxEmailAddresses_TextChanged;
            // Check state follows selection changes rather than ItemCheck, because the handler
            // toggles the selected row itself.
            AttachmentListBox.SelectedIndexChanged += checkedListBoxAttachments_ItemCheck1;
        }
    
        /// <summary>
        /// Assigned only in InitializeComponent. It is hidden from the property grid and from
        /// designer serialization, so the designer does not write its value into generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CheckedListBox AttachmentListBox { get; private set; }
    
        /// <summary>
        /// Toggles the check on the row that just became selected, then rebuilds AttachmentTokens
        /// from every checked row. A negative SelectedIndex, meaning no selection, does nothing.
        /// </summary>
        private void checkedListBoxAttachments_ItemCheck1(object sender, EventArgs e)
        {
            if (AttachmentListBox.SelectedIndex < 0)
            {
                return;
            }
            if (AttachmentListBox.GetItemChecked(AttachmentListBox.SelectedIndex) == true)
            {
                AttachmentListBox.SetItemChecked(AttachmentListBox.SelectedIndex, false);
            }
            else
            {
                AttachmentListBox.SetItemChecked(AttachmentListBox.SelectedIndex, true);
            }
            // The toggle above runs even during a refresh. Only the write-back into
            // AttachmentTokens is skipped.
            if (_Refreshing)
            {
                return;
            }
            // The token list is rebuilt from scratch on each change, so its order comes from the
            // rows and not from the earlier list.
            NotificationEmail.AttachmentTokens.Clear();

            for (int i=0; i < AttachmentListBox.CheckedIndices.Count; i++)
            {
                int index = AttachmentListBox.CheckedIndices[i];

                if (index!=AttachmentListBox.SelectedIndex)
                {
                    NotificationEmail.AttachmentTokens.Add(AttachmentListBox.Items[index].ToString());
                }
            }

            // The selected row is appended last. For example, with rows A, B and C where A and C
            // are checked, selecting B gives [A, C, B].
            if (AttachmentListBox.GetItemChecked(AttachmentListBox.SelectedIndex))
            {
                NotificationEmail.AttachmentTokens.Add(AttachmentListBox.Items[AttachmentListBox.SelectedIndex].ToString());
            }
        }

        private void checkBoxEnableNotification_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // SetControlState then reads the value just stored, so the dependent inputs follow the
            // check box at once.
            NotificationEmail.IsEnabled = checkBoxEnableNotification.Checked;
            SetControlState();
        }

        private void checkBoxNotifyOnlyOnError_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // Checked maps to OnFailure and unchecked to Always. RefreshView shows the box checked
            // only for OnFailure, so any other stored type loads as unchecked.
            if (checkBoxNotifyOnlyOnError.Checked)
            {
                NotificationEmail.NotificationType = JobNotificationType.OnFailure;
            }
            else
            {
                NotificationEmail.NotificationType = JobNotificationType.Always;
            }
        }

        private void radioButtonWhenJobEnds_CheckedChanged(object sender, EventArgs e)
        {
            HandleJobEndOptionChange();
        }

        private void radioButtonWhenJobStarts_CheckedChanged(object sender, EventArgs e)
        {
            HandleJobEndOptionChange();
        }

        private void radioButtonBoth_CheckedChanged(object sender, EventArgs e)
        {
            HandleJobEndOptionChange();
        }

        /// <summary>
        /// Shared by all three radio events. It reads the current state of the buttons instead of
        /// the sender, and falls to Both whenever neither End nor Start is checked.
        /// </summary>
        private void HandleJobEndOptionChange()
        {
            if (_Refreshing)
            {
                return;
            }

            if (radioButtonWhenJobEnds.Checked)
            {
                NotificationEmail.NotificationTime = JobNotificationTime.End;
            }
            else if (radioButtonWhenJobStarts.Checked)
            {
                NotificationEmail.NotificationTime = JobNotificationTime.Start;
            }
            else
            {
                NotificationEmail.NotificationTime = JobNotificationTime.Both;
            }
        }

        private void radioButtonDetailed_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The event also fires for the button losing its check. The Checked test stops that
            // button from overwriting the choice, so only the newly checked button writes.
            if (radioButtonDetailed.Checked)
            {
                NotificationEmail.EmailContentType = EmailContentType.Detail;
            }
        }

        private void radioButtonSummary_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            if (radioButtonSummary.Checked)
            {
                NotificationEmail.EmailContentType = EmailContentType.Summary;
            }
        }

        private void textBoxEmailAddresses_TextChanged(object sender, System.EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            // The raw text is stored as typed. Nothing here splits or validates the
            // comma-separated addresses.
            NotificationEmail.EmailAddresses = textBoxEmailAddresses.Text;
        }

        /// <summary>
        /// The <see cref="NotificationEmail"/> object to configure.
        /// </summary>
        public NotificationEmail NotificationEmail { 
            get
            {
                return _NotificationEmail;
            }
            set
            {
                // A null value is stored, but RefreshView then returns at once, leaving the
                // controls showing the previous object.
                _NotificationEmail = value;
                RefreshView();
            }
        }

       private void RefreshView()
        {
            if (NotificationEmail == null)
            {
                return;
            }

            // Set before the first assignment, because each assignment below can raise a
            // CheckedChanged or TextChanged event.
            _Refreshing = true;

            checkBoxEnableNotification.Checked = NotificationEmail.IsEnabled;
            checkBoxNotifyOnlyOnError.Checked = NotificationEmail.NotificationType == JobNotificationType.OnFailure;

            // A NotificationTime that matches none of the three values leaves all three buttons
            // unchecked.
            radioButtonWhenJobEnds.Checked = NotificationEmail.NotificationTime == JobNotificationTime.End;
            radioButtonWhenJobStarts.Checked = NotificationEmail.NotificationTime == JobNotificationTime.Start;
            radioButtonBoth.Checked = NotificationEmail.NotificationTime == JobNotificationTime.Both;

            // Likewise, a content type other than Detail or Summary leaves both buttons unchecked.
            radioButtonDetailed.Checked = NotificationEmail.EmailContentType == EmailContentType.Detail;
            radioButtonSummary.Checked = NotificationEmail.EmailContentType == EmailContentType.Summary;

            textBoxEmailAddresses.Text = NotificationEmail.EmailAddresses;

            // All rows are unchecked first, so checks from a previously loaded object are cleared.
            // Tokens that match no row are ignored.
            for (int r = 0; r < AttachmentListBox.Items.Count; r++)
            {
                AttachmentListBox.SetItemChecked(r, false);
            }
            foreach (var i in NotificationEmail.AttachmentTokens)
            {
                // IndexOf compares with Equals, so a token must equal a row's string exactly, case
                // included.
                int index = AttachmentListBox.Items.IndexOf(i);
                if (index >= 0)
                {
                    AttachmentListBox.SetItemChecked(index, true);
                }
            }

            // Called here because the check box handler that would normally call it is suppressed
            // during the refresh.
            SetControlState();

            _Refreshing = false;
        }

        /// <summary>
        /// The enable check box itself is never disabled, so the user can turn notification back
        /// on. radioButtonBoth is not listed, but it sits inside groupBoxWhen and is disabled along
        /// with it.
        /// </summary>
        private void SetControlState()
        {
            bool isEnabled = NotificationEmail.IsEnabled;

            groupBoxWhen.Enabled = isEnabled;
            groupBoxNotificationContentType.Enabled = isEnabled;
            checkBoxNotifyOnlyOnError.Enabled = isEnabled;
            radioButtonWhenJobEnds.Enabled = isEnabled;
            radioButtonWhenJobStarts.Enabled = isEnabled;
            radioButtonDetailed.Enabled = isEnabled;
            radioButtonSummary.Enabled = isEnabled;
            labelEmailAddresses.Enabled = isEnabled;
            textBoxEmailAddresses.Enabled = isEnabled;
            AttachmentListBox.Enabled = isEnabled;
            label1.Enabled = isEnabled;
        }

        /// <summary>
        /// This replaces the whole list of rows but checks none of them. Call it before setting
        /// NotificationEmail so RefreshView can match the object's tokens to rows. The label and
        /// the list are shown when tokens are supplied and hidden for an empty array.
        /// </summary>
        public void AddAttachmentTokens(string[] attachmentTokens)
        {
            // The chained assignment gives both controls the same value. An empty array hides
            // both.
            label1.Visible = AttachmentListBox.Visible = attachmentTokens.Length > 0;

            // Clearing drops all check state, so an object that was already assigned must be
            // assigned again for its tokens to show.
            AttachmentListBox.Items.Clear();

            foreach (string at in attachmentTokens)
            {
                AttachmentListBox.Items.Add(at);
            }
        }

        /// <summary>
        /// Localizes the strings of the control.
        /// </summary>     
        protected override void LocalizeStrings()
        {
            // The base runs first. The lines below then replace the designer's fallback text with
            // localized strings.
            base.LocalizeStrings();

            checkBoxEnableNotification.Text = Localizable.Controls.NotificationEmailControl_checkBoxEnableNotification_Text;
            groupBoxWhen.Text = Localizable.Controls.NotificationEmailControl_groupBoxWhen_Text;
            radioButtonWhenJobStarts.Text = Localizable.Controls.NotificationEmailControl_radioButtonWhenJobStarts_Text;
            radioButtonWhenJobEnds.Text = Localizable.Controls.NotificationEmailControl_radioButtonWhenJobEnds_Text;
            radioButtonBoth.Text = Localizable.Controls.NotificationEmailControl_radioButtonBoth_Text;
            checkBoxNotifyOnlyOnError.Text = Localizable.Controls.NotificationEmailControl_checkBoxNotifyOnlyOnError_Text;
            groupBoxNotificationContentType.Text = Localizable.Controls.NotificationEmailControl_groupBoxNotificationContentType_Text;
            radioButtonDetailed.Text = Localizable.Controls.NotificationEmailControl_radioButtonDetailed_Text;
            radioButtonSummary.Text = Localizable.Controls.NotificationEmailControl_radioButtonSummary_Text;
            labelEmailAddresses.Text = Localizable.Controls.NotificationEmailControl_labelEmailAddresses_Text;
            label1.Text = Localizable.Controls.NotificationEmailControl_label1_Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call, and only then are managed
            // components released.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the child controls with English text that LocalizeStrings
        /// overwrites. label1 starts hidden and AttachmentListBox starts visible, until
        /// AddAttachmentTokens sets both.
        /// </summary>
        private void InitializeComponent()
        {
            checkBoxEnableNotification = new CheckBox();
            groupBoxWhen = new GroupBox();
            radioButtonWhenJobStarts = new RadioButton();
            radioButtonWhenJobEnds = new RadioButton();
            radioButtonBoth = new RadioButton();
            checkBoxNotifyOnlyOnError = new CheckBox();
            groupBoxNotificationContentType = new GroupBox();
            radioButtonDetailed = new RadioButton();
            radioButtonSummary = new RadioButton();
            textBoxEmailAddresses = new TextBox();
            labelEmailAddresses = new Label();
            AttachmentListBox = new CheckedListBox();
            label1 = new Label();
            groupBoxWhen.SuspendLayout();
            groupBoxNotificationContentType.SuspendLayout();
            SuspendLayout();
            // 
            // checkBoxEnableNotification
            // 
            checkBoxEnableNotification.AutoSize = true;
            checkBoxEnableNotification.BackColor = SystemColors.Window;
            checkBoxEnableNotification.Location = new Point(15, 14);
            checkBoxEnableNotification.Margin = new Padding(4);
            checkBoxEnableNotification.Name = "checkBoxEnableNotification";
            checkBoxEnableNotification.Size = new Size(148, 21);
            checkBoxEnableNotification.TabIndex = 0;
            checkBoxEnableNotification.Text = "Enable Notification";
            checkBoxEnableNotification.UseVisualStyleBackColor = false;
            // 
            // groupBoxWhen
            // 
            groupBoxWhen.BackColor = SystemColors.Window;
            groupBoxWhen.Controls.Add(radioButtonWhenJobStarts);
            groupBoxWhen.Controls.Add(radioButtonWhenJobEnds);
            groupBoxWhen.Controls.Add(radioButtonBoth);
            groupBoxWhen.Location = new Point(15, 54);
            groupBoxWhen.Margin = new Padding(4);
            groupBoxWhen.Name = "groupBoxWhen";
            groupBoxWhen.Padding = new Padding(4);
            groupBoxWhen.Size = new Size(285, 100);
            groupBoxWhen.TabIndex = 1;
            groupBoxWhen.TabStop = false;
            groupBoxWhen.Text = "Send notification email";
            // 
            // radioButtonWhenJobStarts
            // 
            radioButtonWhenJobStarts.AutoSize = true;
            radioButtonWhenJobStarts.BackColor = SystemColors.Window;
            radioButtonWhenJobStarts.Location = new Point(21, 46);
            radioButtonWhenJobStarts.Margin = new Padding(4);
            radioButtonWhenJobStarts.Name = "radioButtonWhenJobStarts";
            radioButtonWhenJobStarts.Size = new Size(152, 21);
            radioButtonWhenJobStarts.TabIndex = 1;
            radioButtonWhenJobStarts.Text = "When the job starts";
            radioButtonWhenJobStarts.UseVisualStyleBackColor = false;
            // 
            // radioButtonWhenJobEnds
            // 
            radioButtonWhenJobEnds.AutoSize = true;
            radioButtonWhenJobEnds.BackColor = SystemColors.Window;
            radioButtonWhenJobEnds.Location = new Point(21, 18);
            radioButtonWhenJobEnds.Margin = new Padding(4);
            radioButtonWhenJobEnds.Name = "radioButtonWhenJobEnds";
            radioButtonWhenJobEnds.Size = new Size(148, 21);
            radioButtonWhenJobEnds.TabIndex = 0;
            radioButtonWhenJobEnds.Text = "When the job ends";
            radioButtonWhenJobEnds.UseVisualStyleBackColor = false;
            // 
            // radioButtonBoth
            // 
            radioButtonBoth.AutoSize = true;
            radioButtonBoth.BackColor = SystemColors.Window;
            radioButtonBoth.Location = new Point(21, 73);
            radioButtonBoth.Margin = new Padding(4);
            radioButtonBoth.Name = "radioButtonBoth";
            radioButtonBoth.Size = new Size(58, 21);
            radioButtonBoth.TabIndex = 0;
            radioButtonBoth.Text = "Both";
            radioButtonBoth.UseVisualStyleBackColor = false;
            // 
            // checkBoxNotifyOnlyOnError
            // 
            checkBoxNotifyOnlyOnError.AutoSize = true;
            checkBoxNotifyOnlyOnError.BackColor = SystemColors.Window;
            checkBoxNotifyOnlyOnError.Location = new Point(315, 14);
            checkBoxNotifyOnlyOnError.Margin = new Padding(4);
            checkBoxNotifyOnlyOnError.Name = "checkBoxNotifyOnlyOnError";
            checkBoxNotifyOnlyOnError.Size = new Size(253, 21);
            checkBoxNotifyOnlyOnError.TabIndex = 3;
            checkBoxNotifyOnlyOnError.Text = "Notify only on abnormal termination";
            checkBoxNotifyOnlyOnError.UseVisualStyleBackColor = false;
            // 
            // groupBoxNotificationContentType
            // 
            groupBoxNotificationContentType.BackColor = SystemColors.Window;
            groupBoxNotificationContentType.Controls.Add(radioButtonDetailed);
            groupBoxNotificationContentType.Controls.Add(radioButtonSummary);
            groupBoxNotificationContentType.Location = new Point(315, 54);
            groupBoxNotificationContentType.Margin = new Padding(4);
            groupBoxNotificationContentType.Name = "groupBoxNotificationContentType";
            groupBoxNotificationContentType.Padding = new Padding(4);
            groupBoxNotificationContentType.Size = new Size(285, 100);
            groupBoxNotificationContentType.TabIndex = 2;
            groupBoxNotificationContentType.TabStop = false;
            groupBoxNotificationContentType.Text = "Notification email content";
            // 
            // radioButtonDetailed
            // 
            radioButtonDetailed.AutoSize = true;
            radioButtonDetailed.BackColor = SystemColors.Window;
            radioButtonDetailed.Location = new Point(20, 46);
            radioButtonDetailed.Margin = new Padding(4);
            radioButtonDetailed.Name = "radioButtonDetailed";
            radioButtonDetailed.Size = new Size(81, 21);
            radioButtonDetailed.TabIndex = 1;
            radioButtonDetailed.TabStop = true;
            radioButtonDetailed.Text = "Detailed";
            radioButtonDetailed.UseVisualStyleBackColor = false;
            // 
            // radioButtonSummary
            // 
            radioButtonSummary.AutoSize = true;
            radioButtonSummary.BackColor = SystemColors.Window;
            radioButtonSummary.Location = new Point(20, 18);
            radioButtonSummary.Margin = new Padding(4);
            radioButtonSummary.Name = "radioButtonSummary";
            radioButtonSummary.Size = new Size(88, 21);
            radioButtonSummary.TabIndex = 0;
            radioButtonSummary.TabStop = true;
            radioButtonSummary.Text = "Summary";
            radioButtonSummary.UseVisualStyleBackColor = false;
            // 
            // textBoxEmailAddresses
            // 
            textBoxEmailAddresses.BackColor = SystemColors.Window;
            textBoxEmailAddresses.Location = new Point(15, 191);
            textBoxEmailAddresses.Margin = new Padding(4);
            textBoxEmailAddresses.Multiline = true;
            textBoxEmailAddresses.Name = "textBoxEmailAddresses";
            textBoxEmailAddresses.Size = new Size(588, 43);
            textBoxEmailAddresses.TabIndex = 4;
            // 
            // labelEmailAddresses
            // 
            labelEmailAddresses.AutoEllipsis = true;
            labelEmailAddresses.BackColor = SystemColors.Window;
            labelEmailAddresses.Location = new Point(15, 170);
            labelEmailAddresses.Margin = new Padding(4, 0, 4, 0);
            labelEmailAddresses.Name = "labelEmailAddresses";
            labelEmailAddresses.Size = new Size(588, 21);
            labelEmailAddresses.TabIndex = 5;
            labelEmailAddresses.Text = "Email addresses (you can specify multiple addresses separated by commas)";
            // 
            // AttachmentListBox
            // 
            AttachmentListBox.BackColor = SystemColors.Window;
            AttachmentListBox.FormattingEnabled = true;
            AttachmentListBox.Location = new Point(15, 276);
            AttachmentListBox.Name = "AttachmentListBox";
            AttachmentListBox.Size = new Size(350, 85);
            AttachmentListBox.TabIndex = 6;
            AttachmentListBox.Visible = true;
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.AutoSize = true;
            label1.BackColor = SystemColors.Window;
            label1.Location = new Point(15, 251);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(86, 17);
            label1.TabIndex = 7;
            label1.Text = "Attachments";
            label1.Visible = false;
            // 
            // NotificationEmailControl
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(AttachmentListBox);
            Controls.Add(labelEmailAddresses);
            Controls.Add(textBoxEmailAddresses);
            Controls.Add(groupBoxNotificationContentType);
            Controls.Add(checkBoxNotifyOnlyOnError);
            Controls.Add(groupBoxWhen);
            Controls.Add(checkBoxEnableNotification);
            Margin = new Padding(4);
            Name = "NotificationEmailControl";
            Size = new Size(612, 340);
            groupBoxWhen.ResumeLayout(false);
            groupBoxWhen.PerformLayout();
            groupBoxNotificationContentType.ResumeLayout(false);
            groupBoxNotificationContentType.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
