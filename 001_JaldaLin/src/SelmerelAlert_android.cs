using Android.App;

namespace JaldaLin
{
	/// <summary>
	/// Android rendering of SelmerelAlert: an AlertDialog on the current activity. Buttons report
	/// accept, destruction and cancel; list items (action sheet) report their index.
	/// </summary>
	public class SelmerelAlert_android : SelmerelAlert
	{
		private string _accept;
		private string _destruction;
		private string _cancel;
		private AlertDialog _dialog;

		public SelmerelAlert_android(SelmerelAlertStyle style, string caller) : base(style, caller)
		{
		}

		protected override void OnAddAccept(string title) => _accept = title;

		protected override void OnAddDestruction(string title) => _destruction = title;

		protected override void OnAddCancel(string title) => _cancel = title;

		protected override void OnDisplay()
		{
			var builder = new AlertDialog.Builder(Platform.CurrentActivity);
			builder.SetTitle(Title);

			// An AlertDialog shows either a message or a list, so items win over the message.
			if (Items.Count > 0)
				builder.SetItems(Items.ToArray(), (s, e) => SetResult(e.Which));
			else
				builder.SetMessage(Message);

			if (_accept != null)
				builder.SetPositiveButton(_accept, (s, e) => SetResult(RESULT_ACCEPT));
			if (_destruction != null)
				builder.SetNeutralButton(_destruction, (s, e) => SetResult(RESULT_DESTRUCTION));
			if (_cancel != null)
				builder.SetNegativeButton(_cancel, (s, e) => SetResult(RESULT_CANCEL));

			// Only the buttons close the alert, so every showing ends with a result.
			builder.SetCancelable(false);

			_dialog = builder.Create();
			_dialog.Show();
		}

		protected override void OnDismiss()
		{
			_dialog?.Dismiss();
			_dialog = null;
		}
	}
}
