/*
 * Edits the provider type and channel of a message-queue data source's MqInfo through a combo box
 * and a text box. RefreshView copies model values into the controls while _ModifiedByRefresh is
 * set, so the change handlers, which write control values back to the model, skip those updates.
 * Only user edits reach the model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
	public class MqInputEditor : BaseDataFlowItemEditorControl
	{
		private Selmerel.WindowsControls.EnumComboBox comboBoxProvider;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.Label label3;

		private System.Windows.Forms.Label label4;

		private System.Windows.Forms.NumericUpDown numericUpDownPollingInterval;

		private System.Windows.Forms.Panel panel1;

		private System.Windows.Forms.TextBox textBoxChannel;

		/// <summary>
		/// Casts the base Action; if Action holds any other type, this cast throws.
		/// </summary>
		private DataflowItemDataSourceMq CurrentInstance
		{
			get
			{
				return (DataflowItemDataSourceMq)(object)base.Action;
			}
		}

		public MqInputEditor()
		{
			InitializeComponent();
			FillCombos();
			// Subscribed after FillCombos, so index changes caused by filling the enum list are
			// not written to the model.
			comboBoxProvider.SelectedIndexChanged += new System.EventHandler(comboBoxProvider_SelectedIndexChanged);
		}

		private void FillCombos()
		{
			comboBoxProvider.EnumType = typeof(Selmerel.Core.MessageQueueProviderType);
		}

		protected override void RefreshView()
		{
			_ModifiedByRefresh = true;
			comboBoxProvider.CurrentEnumValue = CurrentInstance.MqInfo.MessageQueueProviderType;
			textBoxChannel.Text = CurrentInstance.MqInfo.Channel;
			// Cleared only after both controls are set, so neither handler copies a half-refreshed
			// view back into the model.
			_ModifiedByRefresh = false;
		}

		private void comboBoxProvider_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				CurrentInstance.MqInfo.MessageQueueProviderType = (Selmerel.Core.MessageQueueProviderType)comboBoxProvider.CurrentEnumValue;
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
			label1 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			textBoxChannel = new System.Windows.Forms.TextBox();
			comboBoxProvider = new Selmerel.WindowsControls.EnumComboBox();
			label2 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			numericUpDownPollingInterval = new System.Windows.Forms.NumericUpDown();
			panel1 = new System.Windows.Forms.Panel();
			((ISupportInitialize)numericUpDownPollingInterval).BeginInit();
			panel1.SuspendLayout();
			SuspendLayout();
			label1.AutoEllipsis = true;
			label1.BackColor = System.Drawing.SystemColors.Window;
			label1.Location = new System.Drawing.Point(3, 5);
			label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(253, 21);
			label1.TabIndex = 0;
			label1.Text = "Message Queue Provider:";
			label3.AutoEllipsis = true;
			label3.BackColor = System.Drawing.SystemColors.Window;
			label3.Location = new System.Drawing.Point(3, 42);
			label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(253, 21);
			label3.TabIndex = 2;
			label3.Text = "Channel Name:";
			textBoxChannel.BackColor = System.Drawing.SystemColors.Window;
			textBoxChannel.Location = new System.Drawing.Point(264, 39);
			textBoxChannel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			textBoxChannel.Name = "textBoxChannel";
			textBoxChannel.Size = new System.Drawing.Size(361, 22);
			textBoxChannel.TabIndex = 3;
			textBoxChannel.TextChanged += new System.EventHandler(textBoxChannel_TextChanged);
			comboBoxProvider.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			comboBoxProvider.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			comboBoxProvider.BackColor = System.Drawing.SystemColors.Window;
			comboBoxProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxProvider.FormattingEnabled = true;
			comboBoxProvider.Location = new System.Drawing.Point(264, 2);
			comboBoxProvider.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			comboBoxProvider.Name = "comboBoxProvider";
			comboBoxProvider.Size = new System.Drawing.Size(228, 24);
			comboBoxProvider.TabIndex = 4;
			label2.AutoEllipsis = true;
			label2.BackColor = System.Drawing.SystemColors.Window;
			label2.Location = new System.Drawing.Point(3, 82);
			label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(253, 21);
			label2.TabIndex = 18;
			label2.Text = "Polling interval:";
			label4.AutoSize = true;
			label4.BackColor = System.Drawing.SystemColors.Window;
			label4.Location = new System.Drawing.Point(353, 84);
			label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(63, 17);
			label4.TabIndex = 20;
			label4.Text = "Seconds";
			numericUpDownPollingInterval.BackColor = System.Drawing.SystemColors.Window;
			numericUpDownPollingInterval.Increment = new decimal(new int[4] { 5, 0, 0, 0 });
			numericUpDownPollingInterval.Location = new System.Drawing.Point(264, 80);
			numericUpDownPollingInterval.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			numericUpDownPollingInterval.Maximum = new decimal(new int[4] { 10000, 0, 0, 0 });
			numericUpDownPollingInterval.Name = "numericUpDownPollingInterval";
			numericUpDownPollingInterval.Size = new System.Drawing.Size(76, 22);
			numericUpDownPollingInterval.TabIndex = 19;
			numericUpDownPollingInterval.Value = new decimal(new int[4] { 30, 0, 0, 0 });
			panel1.Controls.Add(label2);
			panel1.Controls.Add(label4);
			panel1.Controls.Add(numericUpDownPollingInterval);
			panel1.Controls.Add(comboBoxProvider);
			panel1.Controls.Add(textBoxChannel);
			panel1.Controls.Add(label3);
			panel1.Controls.Add(label1);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(924, 660);
			panel1.TabIndex = 21;
			base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.Controls.Add(panel1);
			base.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			base.Name = "MqInputEditor";
			base.Size = new System.Drawing.Size(924, 660);
			((ISupportInitialize)numericUpDownPollingInterval).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Replaces the designer's English label texts with localized resources after calling the
		/// base implementation.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label1.Text = Localizable.Controls.MqInputEditor_label1_Text;
			label3.Text = Localizable.Controls.MqInputEditor_label3_Text;
			label2.Text = Localizable.Controls.MqInputEditor_label2_Text;
			label4.Text = Localizable.Controls.MqInputEditor_label4_Text;
		}
	}

}
