/*
 * Edits an MQ destination dataflow item: the channel text box and the create check box mirror the
 * item's MqInfo.Channel and CreateMQ. RefreshView loads the item's values into the controls while
 * _ModifiedByRefresh is set, so the change handlers skip writing them back; any other edit is
 * written straight to the item. CurrentInstance casts base.Action with 'as', so it is null when
 * Action holds another item type.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
	public class MqDestinationEditor : BaseDataFlowItemEditorControl
	{
		private CheckBox checkBox1;

		private Label label1;

		private Label label2;

		private Label labelChannel;

		private Panel panel1;

		private TextBox textBoxChannel;

		/// <summary>
		/// Every read and write goes through this cast, so RefreshView and both handlers need
		/// Action to be an MQ destination item.
		/// </summary>
		private DataflowItemDataDestinationMq CurrentInstance => base.Action as DataflowItemDataDestinationMq;

		public MqDestinationEditor()
		{
			InitializeComponent();
			textBoxChannel.TextChanged += textBoxChannel_TextChanged;
			checkBox1.CheckedChanged += checkBox1_CheckedChanged;
		}

		protected override void RefreshView()
		{
			// Setting the controls raises TextChanged and CheckedChanged; the flag stops the
			// handlers from copying the just-loaded values back into the item.
			_ModifiedByRefresh = true;
			textBoxChannel.Text = CurrentInstance.MqInfo.Channel;
			checkBox1.Checked = CurrentInstance.CreateMQ;
			_ModifiedByRefresh = false;
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				CurrentInstance.CreateMQ = checkBox1.Checked;
			}
		}

		private void textBoxChannel_TextChanged(object sender, EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				CurrentInstance.MqInfo.Channel = textBoxChannel.Text;
			}
		}

		private void InitializeComponent()
		{
			labelChannel = new System.Windows.Forms.Label();
			textBoxChannel = new System.Windows.Forms.TextBox();
			checkBox1 = new System.Windows.Forms.CheckBox();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			panel1 = new System.Windows.Forms.Panel();
			base.SuspendLayout();
			labelChannel.AutoEllipsis = true;
			labelChannel.BackColor = System.Drawing.SystemColors.Window;
			labelChannel.Location = new System.Drawing.Point(4, 15);
			labelChannel.Name = "labelChannel";
			labelChannel.Size = new System.Drawing.Size(90, 17);
			labelChannel.TabIndex = 0;
			labelChannel.Text = "Channel:";
			textBoxChannel.BackColor = System.Drawing.SystemColors.Window;
			textBoxChannel.Location = new System.Drawing.Point(100, 13);
			textBoxChannel.Name = "textBoxChannel";
			textBoxChannel.Size = new System.Drawing.Size(426, 20);
			textBoxChannel.TabIndex = 1;
			checkBox1.AutoEllipsis = true;
			checkBox1.BackColor = System.Drawing.SystemColors.Window;
			checkBox1.Location = new System.Drawing.Point(7, 62);
			checkBox1.Name = "checkBox1";
			checkBox1.Size = new System.Drawing.Size(170, 17);
			checkBox1.TabIndex = 2;
			checkBox1.Text = "Create Message Queue";
			checkBox1.UseVisualStyleBackColor = false;
			label1.AutoEllipsis = true;
			label1.AutoSize = true;
			label1.BackColor = System.Drawing.SystemColors.Window;
			label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			label1.Location = new System.Drawing.Point(183, 63);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(138, 13);
			label1.TabIndex = 3;
			label1.Text = "(If the queue does not exist)";
			label2.AutoEllipsis = true;
			label2.BackColor = System.Drawing.SystemColors.Window;
			label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			label2.Location = new System.Drawing.Point(4, 36);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(522, 17);
			label2.TabIndex = 4;
			label2.Text = "(Please refer to provider's naming convention for names of the channel)";
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(557, 406);
			panel1.TabIndex = 5;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			panel1.Controls.Add(label2);
			panel1.Controls.Add(label1);
			panel1.Controls.Add(checkBox1);
			panel1.Controls.Add(textBoxChannel);
			panel1.Controls.Add(labelChannel);
			base.Controls.Add(panel1);
			base.Margin = new System.Windows.Forms.Padding(4);
			base.Name = "MqDestinationEditor";
			base.Size = new System.Drawing.Size(557, 406);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Replaces the English texts set in InitializeComponent with localized ones.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelChannel.Text = Localizable.Controls.MqDestinationEditor_labelChannel_Text;
			checkBox1.Text = Localizable.Controls.MqDestinationEditor_checkBox1_Text;
			label1.Text = Localizable.Controls.MqDestinationEditor_label1_Text;
			label2.Text = Localizable.Controls.MqDestinationEditor_label2_Text;
		}
	}
}
