namespace Selmerel.TransferControls
{
	/// <summary>
	/// Entity context menu of the virtual model browser: the general browser menu plus the caching
	/// commands, which act on the entities selected in the browser.
	/// </summary>
	internal class DataModelVirtualEntityPopupMenuBrowser : DataModelGeneralEntityPopupMenuBrowser
	{
		protected override void AddActionPropertiesCommands()
		{
			base.AddActionPropertiesCommands();
			_Commands.Add(null);
			_Commands.Add(new DataModelVirtualCommandChangeCacheStatus());
			_Commands.Add(new DataModelVirtualCommandEnableCDC());
			_Commands.Add(new DataModelVirtualCommandCacheProperties());
		}
	}

	/// <summary>
	/// Field context menu of the virtual model browser; the same commands as the general browser.
	/// </summary>
	internal class DataModelVirtualElementPopupMenuBrowser : DataModelGeneralElementPopupMenuBrowser
	{
	}
}
