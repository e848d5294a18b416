/*
 * Page opened by the queue's Add task action. It shows a ProductInfoListView built with true and
 * refreshes product infos each time it appears.
 */
namespace JaldaLin
{
	public class UpdateSelectPage : SelmerelPage, INavigationOnlineRequiredElement
	{
		private const string TAG = "FirmwareBroadcast/UpdateSelectPage";

		private readonly ProductInfoListView _content;

		public UpdateSelectPage()
		{
			Logger.Info(TAG);
			Title = "Update Select";

			_content = new ProductInfoListView(true);

			SetContent(_content);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			Logger.Info(TAG);
			DataService.Instance.RefreshProductInfos();
		}
	}
}
