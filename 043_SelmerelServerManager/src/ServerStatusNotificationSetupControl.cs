/*
 * Edits a ServerStatusNotificationSetup, taken from the base control's CurrentInstance, through a
 * flag-enum list box, a recipients text box, a send-at-times checkbox and a grid of notification
 * times. RefreshView copies the model into the controls while _ModifiedByRefresh is set, so the
 * change handlers this fires return early instead of writing back. User edits go the other way:
 * each handler writes its value straight into the model. FillTimesList rebuilds the grid from the
 * model after each refresh or added time, and grid deletions push changes back into the model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerStatusNotificationSetupControl : BaseControl
    {
        /// <summary>
        /// True while code, not the user, is changing the controls; handlers check it to avoid
        /// writing refreshed values back into the model.
        /// </summary>
        private bool _ModifiedByRefresh;
        private Label label1;
        private Label label2;
        private TextBox textBoxRecipients;
        private Label label3;
        private CheckBox checkBoxSendAtSpecifiedTimes;
        private FlagEnumListBox flagEnumListBox1;
        private BitmapButton bitmapButton1;
        private SelmerelDataGridView selmerelDataGridView1;
        private DataGridViewTextBoxColumn ColumnTimes;

        public ServerStatusNotificationSetupControl()
        {
            InitializeComponent();

            flagEnumListBox1.CheckOnClick = true;
            flagEnumListBox1.ItemCheck += flagEnumListBox1_ItemCheck;

            selmerelDataGridView1.UserDeletedRow += selmerelDataGridView1_UserDeletedRow;
            selmerelDataGridView1.RowsRemoved += selmerelDataGridView1_RowsRemoved;
            selmerelDataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            selmerelDataGridView1.RowHeadersVisible = false;
        }

        /// <summary>
        /// Rebuilds NotificationTimes from every row left in the grid, so the model matches the
        /// grid's contents and order.
        /// </summary>
        private void selmerelDataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ServerStatusNotificationSetup.NotificationTimes.Clear();

            foreach (var row in selmerelDataGridView1.Rows)
            {
                if (row != null && ((DataGridViewRow) row).Cells[0].FormattedValue != null)
                {
                    // Each cell holds TimeSpan.ToString() text from FillTimesList, such as
                    // "08:30:00", which TimeSpan.Parse reads back.
                    var parsedTimeSpan = TimeSpan.Parse(((DataGridViewRow) row).Cells[0].FormattedValue.ToString());
                    ServerStatusNotificationSetup.NotificationTimes.Add(parsedTimeSpan);
                }
            }
        }

        /// <summary>
        /// Removes the deleted row's parsed time from the model.
        /// </summary>
        private void selmerelDataGridView1_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            var row = e.Row;
            if (row != null && row.Cells[0].FormattedValue != null)
            {
                var parsedTimeSpan = TimeSpan.Parse(row.Cells[0].FormattedValue.ToString());
                ServerStatusNotificationSetup.NotificationTimes.Remove(parsedTimeSpan);
            }
        }

        /// <summary>
        /// Writes the list box's combined flag value into the model as a ServerStatusEvent.
        /// </summary>
        private void flagEnumListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ServerStatusNotificationSetup.ServerStatusEvent = (ServerStatusEvent) flagEnumListBox1.EnumValue;
        }

        /// <summary>
        /// Null when CurrentInstance is not a ServerStatusNotificationSetup, and the members below
        /// dereference it without a check.
        /// </summary>
        private ServerStatusNotificationSetup ServerStatusNotificationSetup
        {
            get
            {
                return CurrentInstance as ServerStatusNotificationSetup;
            }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            checkBoxSendAtSpecifiedTimes.Checked = ServerStatusNotificationSetup.SendStatusAtSpecifiedTimes;
            FillTimesList();

            textBoxRecipients.Text = ServerStatusNotificationSetup.Recipients.ToDelimitedString();
            // Enum.ToObject turns the stored value into a ServerStatusEvent, boxed as Enum for the
            // list box.
            flagEnumListBox1.EnumValue = (Enum) Enum.ToObject(typeof(ServerStatusEvent), ServerStatusNotificationSetup.ServerStatusEvent);
            // The grid and add button are usable only when sending at specified times is on.
            selmerelDataGridView1.Enabled = bitmapButton1.Enabled = ServerStatusNotificationSetup.SendStatusAtSpecifiedTimes;

            _ModifiedByRefresh = false;
        }

        private void FillTimesList()
        {
            // Saves and restores the flag, so a call from RefreshView leaves it true; setting it
            // keeps Rows.Clear from firing RowsRemoved and emptying the model.
            var wasModifiedByRefresh = _ModifiedByRefresh;
            _ModifiedByRefresh = true;
            selmerelDataGridView1.Rows.Clear();

            foreach (var time in ServerStatusNotificationSetup.NotificationTimes)
            {
                selmerelDataGridView1.Rows.Add(time.ToString());
            }

            // Sorts the text cells; times under one day with fixed two-digit fields, such as
            // "08:30:00" and "17:00:00", sort in time order.
            selmerelDataGridView1.Sort(selmerelDataGridView1.Columns[0], ListSortDirection.Ascending);
            _ModifiedByRefresh = wasModifiedByRefresh;
        }

        private void bitmapButton1_Click(object sender, EventArgs e)
        {
            var addTimeForm = new FormAddTime { StartPosition = FormStartPosition.CenterParent };
            // On OK the chosen time is added to the model, and the grid is rebuilt from it.
            if (addTimeForm.ShowDialog(this) == DialogResult.OK)
            {
                ServerStatusNotificationSetup.NotificationTimes.Add(addTimeForm.Time);
                FillTimesList();
            }
        }

        private void checkBoxSendAtSpecifiedTimes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ServerStatusNotificationSetup.SendStatusAtSpecifiedTimes = checkBoxSendAtSpecifiedTimes.Checked;
            selmerelDataGridView1.Enabled = bitmapButton1.Enabled = ServerStatusNotificationSetup.SendStatusAtSpecifiedTimes;
        }

        private void textBoxRecipients_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            ServerStatusNotificationSetup.Recipients = textBoxRecipients.Text.Split(new[] { ',' }).ToList();
        }

        /// <summary>
        /// Replaces the designer's default texts with localized ones.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Text = Localizable.Controls.ServerStatusNotificationSetupControl_label1_Text;
            label2.Text = Localizable.Controls.ServerStatusNotificationSetupControl_label2_Text;
            label3.Text = Localizable.Controls.ServerStatusNotificationSetupControl_label3_Text;
            checkBoxSendAtSpecifiedTimes.Text = Localizable.Controls.ServerStatusNotificationSetupControl_checkBoxSendAtSpecifiedTimes_Text;
            ColumnTimes.HeaderText = Localizable.Controls.ServerStatusNotificationSetupControl_ColumnTimes_HeaderText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout; the checkbox, add button and times grid start hidden, and the grid is
        /// read-only and allows no user-added rows, so its rows come only from FillTimesList.
        /// </summary>
        private void InitializeComponent()
        {
            var alternatingRowsStyle = new DataGridViewCellStyle();
            var columnHeadersStyle = new DataGridViewCellStyle();
            var defaultCellStyle = new DataGridViewCellStyle();
            var rowHeadersStyle = new DataGridViewCellStyle();
            var columnTimesStyle = new DataGridViewCellStyle();
            label1 = new Label();
            label2 = new Label();
            textBoxRecipients = new TextBox();
            label3 = new Label();
            checkBoxSendAtSpecifiedTimes = new CheckBox();
            flagEnumListBox1 = new FlagEnumListBox();
            bitmapButton1 = new BitmapButton();
            selmerelDataGridView1 = new SelmerelDataGridView();
            ColumnTimes = new DataGridViewTextBoxColumn();
            ((ISupportInitialize) selmerelDataGridView1).BeginInit();
            SuspendLayout();
            //
            // label1
            //
            label1.AutoEllipsis = true;
            label1.BackColor = SystemColors.Window;
            label1.Location = new Point(19, 28);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(243, 21);
            label1.TabIndex = 1;
            label1.Text = "Server Status Event:";
            //
            // label2
            //
            label2.AutoEllipsis = true;
            label2.BackColor = SystemColors.Window;
            label2.Location = new Point(23, 159);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new Size(239, 21);
            label2.TabIndex = 2;
            label2.Text = "Recipients:";
            //
            // textBoxRecipients
            //
            textBoxRecipients.BackColor = SystemColors.Window;
            textBoxRecipients.Location = new Point(270, 159);
            textBoxRecipients.Margin = new Padding(4);
            textBoxRecipients.Multiline = true;
            textBoxRecipients.Name = "textBoxRecipients";
            textBoxRecipients.Size = new Size(571, 155);
            textBoxRecipients.TabIndex = 3;
            textBoxRecipients.TextChanged += textBoxRecipients_TextChanged;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.BackColor = SystemColors.Window;
            label3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
            label3.ForeColor = SystemColors.ControlDarkDark;
            label3.Location = new Point(266, 319);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(283, 17);
            label3.TabIndex = 4;
            label3.Text = "(A comma separated list of recipient emails)";
            //
            // checkBoxSendAtSpecifiedTimes
            //
            checkBoxSendAtSpecifiedTimes.AutoEllipsis = true;
            checkBoxSendAtSpecifiedTimes.BackColor = SystemColors.Window;
            checkBoxSendAtSpecifiedTimes.Location = new Point(27, 350);
            checkBoxSendAtSpecifiedTimes.Margin = new Padding(4);
            checkBoxSendAtSpecifiedTimes.Name = "checkBoxSendAtSpecifiedTimes";
            checkBoxSendAtSpecifiedTimes.Size = new Size(235, 21);
            checkBoxSendAtSpecifiedTimes.TabIndex = 5;
            checkBoxSendAtSpecifiedTimes.Text = "Send At Specified Times";
            checkBoxSendAtSpecifiedTimes.UseVisualStyleBackColor = false;
            checkBoxSendAtSpecifiedTimes.Visible = false;
            checkBoxSendAtSpecifiedTimes.CheckedChanged += checkBoxSendAtSpecifiedTimes_CheckedChanged;
            //
            // flagEnumListBox1
            //
            flagEnumListBox1.BackColor = SystemColors.Window;
            flagEnumListBox1.CheckOnClick = true;
            flagEnumListBox1.FormattingEnabled = true;
            flagEnumListBox1.Location = new Point(270, 28);
            flagEnumListBox1.Margin = new Padding(4);
            flagEnumListBox1.Name = "flagEnumListBox1";
            flagEnumListBox1.Size = new Size(237, 106);
            flagEnumListBox1.TabIndex = 7;
            //
            // bitmapButton1
            //
            bitmapButton1.BackColor = SystemColors.Window;
            bitmapButton1.DisabledImage = "Add";
            bitmapButton1.Image = "Add";
            bitmapButton1.ImageAlign = ContentAlignment.MiddleLeft;
            bitmapButton1.Location = new Point(270, 370);
            bitmapButton1.Margin = new Padding(4);
            bitmapButton1.Name = "bitmapButton1";
            bitmapButton1.Size = new Size(32, 28);
            bitmapButton1.TabIndex = 8;
            bitmapButton1.UseVisualStyleBackColor = false;
            bitmapButton1.Visible = false;
            bitmapButton1.Click += bitmapButton1_Click;
            //
            // selmerelDataGridView1
            //
            selmerelDataGridView1.AllowUserToAddRows = false;
            selmerelDataGridView1.AllowUserToResizeRows = false;
            alternatingRowsStyle.BackColor = Color.WhiteSmoke;
            selmerelDataGridView1.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            selmerelDataGridView1.BackgroundColor = SystemColors.Window;
            selmerelDataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = SystemColors.Control;
            columnHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnHeadersStyle.ForeColor = SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = DataGridViewTriState.False;
            selmerelDataGridView1.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            selmerelDataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            selmerelDataGridView1.Columns.AddRange(new DataGridViewColumn[] { ColumnTimes });
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.NullValue = null;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = Color.White;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            selmerelDataGridView1.DefaultCellStyle = defaultCellStyle;
            selmerelDataGridView1.DisplayDeleteCommand = true;
            selmerelDataGridView1.DisplayNullValues = false;
            selmerelDataGridView1.DisplayRowNumbers = false;
            selmerelDataGridView1.GridColor = Color.LightGray;
            selmerelDataGridView1.Location = new Point(270, 407);
            selmerelDataGridView1.Margin = new Padding(4);
            selmerelDataGridView1.MRUTag = null;
            selmerelDataGridView1.Name = "selmerelDataGridView1";
            selmerelDataGridView1.ReadOnly = true;
            selmerelDataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = SystemColors.Control;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rowHeadersStyle.ForeColor = SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = Color.White;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            selmerelDataGridView1.RowHeadersDefaultCellStyle = rowHeadersStyle;
            selmerelDataGridView1.RowHeadersWidth = 38;
            selmerelDataGridView1.ShowCellToolTips = false;
            selmerelDataGridView1.Size = new Size(239, 116);
            selmerelDataGridView1.TabIndex = 9;
            selmerelDataGridView1.Visible = false;
            //
            // ColumnTimes
            //
            ColumnTimes.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columnTimesStyle.Format = "hh:mm:ss tt";
            columnTimesStyle.NullValue = null;
            ColumnTimes.DefaultCellStyle = columnTimesStyle;
            ColumnTimes.HeaderText = "Specified Times";
            ColumnTimes.Name = "ColumnTimes";
            ColumnTimes.ReadOnly = true;
            //
            // ServerStatusNotificationSetupControl
            //
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(selmerelDataGridView1);
            Controls.Add(bitmapButton1);
            Controls.Add(flagEnumListBox1);
            Controls.Add(checkBoxSendAtSpecifiedTimes);
            Controls.Add(label3);
            Controls.Add(textBoxRecipients);
            Controls.Add(label2);
            Controls.Add(label1);
            Margin = new Padding(5);
            Name = "ServerStatusNotificationSetupControl";
            Size = new Size(883, 602);
            ((ISupportInitialize) selmerelDataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
