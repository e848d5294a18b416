/*
 * Edits a notification email object: every control change is written straight into the object, and
 * assigning NotificationEmail copies the object's values back into the controls through
 * RefreshView. While RefreshView runs, _Refreshing is set so the change handlers, which fire as
 * controls are updated, do not write partial state back. The attachment list is filled by
 * AddAttachmentTokens, and its checks mirror the object's token list. The enable checkbox gates
 * the other editing controls through SetControlState.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;

namespace Selmerel.WindowsControls
{
	public partial class NotificationEmailControlWPF : BaseUserControlWPF
	{
		private Core.NotificationEmail _NotificationEmail;
		/// <summary>
		/// True only while RefreshView copies model values into the controls; every handler checks
		/// it and returns before touching the model.
		/// </summary>
		private bool _Refreshing;

		public NotificationEmailControlWPF()
		{
			InitializeComponent();

			// In design mode no handlers are attached, so the control shows its layout only.
			if (DesignMode)
			{
				return;
			}

			// Checked and Unchecked share one handler per control, and each handler reads the
			// control's current state rather than the event, so either event gives the same
			// result.
			checkBoxEnableNotification.Checked += checkBoxEnableNotification_CheckedChanged;
			checkBoxEnableNotification.Unchecked += checkBoxEnableNotification_CheckedChanged;
			checkBoxNotifyOnlyOnError.Checked += checkBoxNotifyOnlyOnError_CheckedChanged;
			checkBoxNotifyOnlyOnError.Unchecked += checkBoxNotifyOnlyOnError_CheckedChanged;
			radioButtonWhenJobStarts.Checked += radioButtonWhenJobStarts_CheckedChanged;
			radioButtonWhenJobStarts.Unchecked += radioButtonWhenJobStarts_CheckedChanged;
			radioButtonWhenJobEnds.Checked += radioButtonWhenJobEnds_CheckedChanged;
			radioButtonWhenJobEnds.Unchecked += radioButtonWhenJobEnds_CheckedChanged;
			radioButtonBoth.Checked += radioButtonBoth_CheckedChanged;
			radioButtonBoth.Unchecked += radioButtonBoth_CheckedChanged;
			radioButtonDetailed.Checked += radioButtonDetailed_CheckedChanged;
			radioButtonDetailed.Unchecked += radioButtonDetailed_CheckedChanged;
			radioButtonSummary.Checked += radioButtonSummary_CheckedChanged;
			radioButtonSummary.Unchecked += radioButtonSummary_CheckedChanged;
			textBoxEmailAddresses.TextChanged += textBoxEmailAddresses_TextChanged;
            AttachmentListBox.SelectionChanged += checkedListBoxAttachments_ItemCheck1;
		}

        public Core.NotificationEmail NotificationEmail
		{
			get => _NotificationEmail;
            set
			{
				_NotificationEmail = value;
				RefreshView();
			}
		}

        private void checkedListBoxAttachments_ItemCheck1(object sender, EventArgs e)
        {
            var selectedItem = AttachmentListBox.SelectedItem as CheckableItem;

            // The toggle runs even during a refresh, so a selection change fired then still flips
            // the item without touching the model. A check change raises this event with empty
            // lists and is not toggled back.
            var checkChanged = e is System.Windows.Controls.SelectionChangedEventArgs { AddedItems.Count: 0, RemovedItems.Count: 0 };
            if (!checkChanged)
            {
                AttachmentListBox.SetItemChecked(selectedItem, !AttachmentListBox.GetItemChecked(selectedItem));
            }

            if (_Refreshing)
            {
                // During a refresh the model is left as it is, since RefreshView sets the checks
                // from it.
                return;
            }

            // The token list is rebuilt from the checked items: every checked item except the
            // selected one keeps its order, and the selected item, if checked, is appended last.
            // With A and C checked, toggling B on gives A, C, B.
            NotificationEmail.AttachmentTokens.Clear();

            for (var ctr = 0; ctr < AttachmentListBox.CheckedItems.Count; ctr++)
            {
                var item = AttachmentListBox.CheckedItems[ctr];
                if (item != selectedItem)
                {
                    NotificationEmail.AttachmentTokens.Add(item?.ToString());
                }
            }

            if (AttachmentListBox.GetItemChecked(selectedItem)) NotificationEmail.AttachmentTokens.Add(selectedItem?.ToString());
        }

		private void checkBoxEnableNotification_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// SetControlState then enables or disables the dependent controls to match.
			NotificationEmail.IsEnabled = checkBoxEnableNotification.IsChecked == true;
			SetControlState();
		}

	    private void checkBoxNotifyOnlyOnError_CheckedChanged(object sender, EventArgs e)
	    {
	        if (_Refreshing)
	        {
	            return;
	        }

	        // The checkbox maps to two values only: OnFailure when checked, Always otherwise.
	        NotificationEmail.NotificationType = checkBoxNotifyOnlyOnError.IsChecked == true
	            ? JobNotificationType.OnFailure
	            : JobNotificationType.Always;
	    }

		private void radioButtonWhenJobEnds_CheckedChanged(object sender, EventArgs e)
		{
	        // The three timing buttons share one handler, since switching raises events on both
	        // the old and the new button.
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
	    private void HandleJobEndOptionChange()
	    {
            if (_Refreshing)
            {
                return;
            }

            // Both is the fallback whenever neither End nor Start is checked, which also covers no
            // button being checked.
            if (radioButtonWhenJobEnds.IsChecked == true)
            {
                NotificationEmail.NotificationTime = JobNotificationTime.End;
            }
            else if (radioButtonWhenJobStarts.IsChecked == true)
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
	        // Only the button that becomes checked writes the value, so its partner's Unchecked
	        // event changes nothing.
	        if (radioButtonDetailed.IsChecked == true)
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
	        if (radioButtonSummary.IsChecked == true)
	        {
	            NotificationEmail.EmailContentType = EmailContentType.Summary;
	        }
	    }

		private void textBoxEmailAddresses_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing)
			{
				return;
			}

			// The text is stored as typed, with no splitting or checking of addresses here.
			NotificationEmail.EmailAddresses = textBoxEmailAddresses.Text;
		}


		protected override void RefreshView()
		{
			// Without an object the controls keep whatever they showed before.
			if (NotificationEmail == null)
			{
				return;
			}

			// Every control assignment below raises its change handler, which returns early while
			// this flag is set.
			_Refreshing = true;
			checkBoxEnableNotification.IsChecked = NotificationEmail.IsEnabled;
		    checkBoxNotifyOnlyOnError.IsChecked = NotificationEmail.NotificationType == JobNotificationType.OnFailure;
            // A time value matching none of the three cases leaves all three timing buttons
            // unchecked.
            radioButtonWhenJobEnds.IsChecked = NotificationEmail.NotificationTime == JobNotificationTime.End;
		    radioButtonWhenJobStarts.IsChecked = NotificationEmail.NotificationTime == JobNotificationTime.Start;
		    radioButtonBoth.IsChecked = NotificationEmail.NotificationTime == JobNotificationTime.Both;
		    radioButtonDetailed.IsChecked = NotificationEmail.EmailContentType == EmailContentType.Detail;
		    radioButtonSummary.IsChecked = NotificationEmail.EmailContentType == EmailContentType.Summary;
            textBoxEmailAddresses.Text = NotificationEmail.EmailAddresses;

            // All items are unchecked first, so checks from a previously loaded object are cleared.
            // Tokens with no matching item text are dropped silently.
            AttachmentListBox.UncheckAllItems();
            foreach (var token in NotificationEmail.AttachmentTokens)
            {
                var item = AttachmentListBox.Items.FirstOrDefault(c => c.Text == token);

                if (item != null)
                {
                    AttachmentListBox.SetItemChecked(item, true);
                }
            }

            // SetControlState reads only the model, so it reflects the IsEnabled value just
            // loaded.
            SetControlState();
			_Refreshing = false;
		}

		private void SetControlState()
		{
			// The enable checkbox itself is not changed here, so it stays usable while the rest is
			// disabled.
			var enabled = NotificationEmail.IsEnabled;
			groupBoxWhen.IsEnabled = enabled;
		    groupBoxNotificationContentType.IsEnabled = enabled;
		    checkBoxNotifyOnlyOnError.IsEnabled = enabled;
			radioButtonWhenJobEnds.IsEnabled = enabled;
			radioButtonWhenJobStarts.IsEnabled = enabled;
		    radioButtonDetailed.IsEnabled = enabled;
		    radioButtonSummary.IsEnabled = enabled;
			labelEmailAddresses.IsEnabled = enabled;
			textBoxEmailAddresses.IsEnabled = enabled;
            AttachmentListBox.IsEnabled = enabled;
            label1.IsEnabled = enabled;
		}

	    public void AddAttachmentTokens(string[] attachmentTokens)
	    {
            // The list and its label are shown when tokens are supplied and hidden for an empty
            // array.
            label1.Visibility = AttachmentListBox.Visibility = attachmentTokens.Any() ? Visibility.Visible : Visibility.Collapsed;

            // Every token is added unchecked, and checks from the model are applied only by
            // RefreshView, which runs when NotificationEmail is assigned; calling this afterwards
            // leaves the items unchecked on screen while the model keeps its tokens.
            AttachmentListBox.Items.Clear();

            foreach (var token in attachmentTokens)
	        {
	            AttachmentListBox.AddItem(token, false);
            }
        }

		/// <summary>
		/// Control texts come from the localization tables; the attachment label uses the label1
		/// entry.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			checkBoxEnableNotification.Content = Localizable.Controls.NotificationEmailControl_checkBoxEnableNotification_Text;
			groupBoxWhen.Header = Localizable.Controls.NotificationEmailControl_groupBoxWhen_Text;
			radioButtonWhenJobStarts.Content = Localizable.Controls.NotificationEmailControl_radioButtonWhenJobStarts_Text;
			radioButtonWhenJobEnds.Content = Localizable.Controls.NotificationEmailControl_radioButtonWhenJobEnds_Text;
			radioButtonBoth.Content = Localizable.Controls.NotificationEmailControl_radioButtonBoth_Text;
		    checkBoxNotifyOnlyOnError.Content = Localizable.Controls.NotificationEmailControl_checkBoxNotifyOnlyOnError_Text;
		    groupBoxNotificationContentType.Header =
		        Localizable.Controls.NotificationEmailControl_groupBoxNotificationContentType_Text;
		    radioButtonDetailed.Content = Localizable.Controls.NotificationEmailControl_radioButtonDetailed_Text;
		    radioButtonSummary.Content = Localizable.Controls.NotificationEmailControl_radioButtonSummary_Text;
			labelEmailAddresses.Content = Localizable.Controls.NotificationEmailControl_labelEmailAddresses_Text;
            label1.Content = Localizable.Controls.NotificationEmailControl_label1_Text;
		}
	}
}
