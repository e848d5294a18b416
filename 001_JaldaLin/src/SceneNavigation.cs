
namespace JaldaLin
{
	public static class SceneNavigation
	{
		/// <summary>
		/// Should be called when a screen with scene editing is closed.
		/// </summary>
		public static void CancelSceneEditing()
		{
			// Nothing to undo when no scene is being edited.
			if (DataService.Instance.EditedScene == null) return;

			// The programs tab is refreshed before EditedScene is cleared, because the refresh
			// takes the scene as its argument.
			SelmerelNavigation.Current.FindFirst<ProgramsTab>()?.RefreshProgram(DataService.Instance.EditedScene);
			DataService.Instance.EditedScene = null;
			CoreBanner.Update();
		}
	}
}
