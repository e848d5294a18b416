/*
 * Base for pages that edit a set target: it saves the target whenever the page appears or
 * disappears. A target with Id 0 is added as a new set, and any other target is updated. Leaving
 * the page stops transmission, and going back returns to the root page.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin {
	public class BaseTargetEditPage : BaseTargetPage {
		protected SetHeaderView Header;
		protected BaseTargetEditPage (ITarget target) : base (target)
		{
			Header = new SetHeaderView ();
		}

		/// <summary>
		/// Header is filled from the target before SaveData, because SaveData copies the header
		/// name back into the target.
		/// </summary>
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			Header.Name = _target.Name;
			SaveData ();
		}
		protected override void OnDisappearing ()
		{
			StopTransmit ();
			SaveData ();
			base.OnDisappearing ();
		}
		protected override void OnNavigatingBack()
		{
			SelmerelNavigation.Current.PopToRootAsync();
		}

		/// <summary>
		/// When a new set replaces a deleted target, the restore is finalized and a ReloadData
		/// message is sent.
		/// </summary>
		private void SaveData()
		{
			_target.Name = Header.Name;
			if (_target.Id != 0)
			{
				DataService.Instance.UpdateTarget(_target);
			}
			else
			{
				DataService.Instance.AddSetTarget(_target);
				if (DeletedTarget != null)
				{
					DataService.Instance.FinalizeDeletedTargetRestore(_target, DeletedTarget);
					SelmerelMessaging.Current.Send(new Messages.ReloadData());
				}
			}
			DataService.Instance.RefreshTargetObserver();
		}

		private void StopTransmit()
		{
			CoreService.Current.StopTransmit(true);
		}
	}
}
