namespace Selmerel.TransferControls
{
	/// <summary>
	/// Entity context menu for virtual data model diagrams: the flow entity menu plus the caching
	/// and forward-engineering commands of virtual entities.
	/// </summary>
	internal class DatamodelVirtualEntityPopupMenuFlow : DatamodelGeneralEntityPopupMenuFlow
	{
		protected override void AddActionPropertiesCommands()
		{
			base.AddActionPropertiesCommands();
			_Commands.Add(null);
			_Commands.Add(new DataModelVirtualCommandChangeCacheStatus());
			_Commands.Add(new DataModelVirtualCommandEnableCDC());
			_Commands.Add(new DataModelVirtualCommandCacheProperties());
		}

		protected override void AddDatabaseCommands()
		{
			base.AddDatabaseCommands();
			AddVirtualEntityCacheMenu();
			AddVirtualEntityForwardEngineerMenu();
		}
	}
}
