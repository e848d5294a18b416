/*
 * Commands that act on a single entity supplied by an ISyncEntityOwner. The auto-map command maps
 * the owner's entity from its source entity and then asks the owner to refresh its mapping
 * controls, reporting any failure in an error box.
 */
using System;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public abstract class DataModelSyncMapCommandEntityBase : Selmerel.IDE.CommandBase
	{
		/// <summary>
		/// Must be assigned before Enabled or Perform is used, because both dereference it without
		/// a null check.
		/// </summary>
		public ISyncEntityOwner SyncEntityOwner { get; set; }

		public DataModelSyncMapCommandEntityBase()
		{
			Category = "Data Model Sync";
		}

		/// <summary>
		/// Enabled needs sync settings and an entity that already has a source entity. A null
		/// Entity disables the command instead of throwing.
		/// </summary>
		public override bool Enabled => SyncEntityOwner.SyncSettings != null && SyncEntityOwner.Entity?.SourceEntity != null;
	}

	public class DataModelSyncMapCommandAutoMapEntity : DataModelSyncMapCommandEntityBase
	{
		public DataModelSyncMapCommandAutoMapEntity()
		{
			Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapFields;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Mapping);
		}
		
		protected override void Perform()
		{
			try
			{
				// Passes the destination entity's name and its source entity. The controls are
				// refreshed only if mapping succeeds.
				SyncEntityOwner.SyncSettings.AutoMapDestinationEntity(SyncEntityOwner.Entity.Name, SyncEntityOwner.Entity.SourceEntity);
				SyncEntityOwner.RefreshMappingControls();
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception);
			}
		}
	}
}
