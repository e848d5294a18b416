/*
 * Command that reloads the browser tree and reconciles entity mappings with the current source
 * data model. It drops the mappings of entities whose source table no longer exists, re-adds the
 * existing field maps of the others, refreshes the models, and then redraws the tree with no
 * entity selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelCommandRefreshTree : DataModelCommandClearMaps
	{
		public DataModelCommandRefreshTree()
		{
			Descriptor = Localizable.Commands.DatamodelCommandRefreshMaps;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}


		protected override void Perform()
		{
			try
			{
				LoadSettingsBrowser.SyncMapControl.RefreshBrowserTree();

				foreach (var entity in LoadSettingsBrowser.SyncSetting.Entities.CloneObject())
				{
					var model = LoadSettingsBrowser.SyncSetting.SourceDataModel;
					if (model != null)
					{
						// An entity with no source entity also fails this match, so its maps are
						// cleared too.
						if (!model.TableInfos.Any(o => o.Name == entity.SourceEntity)){
							LoadSettingsBrowser.SyncSetting.ClearDataModelMaps(new List<string> { entity.Name });
						}
						else
						{
							var updatedEntity = model.MetaObjects[entity.SourceEntity];
							// The maps are copied into a list before Clear so they can be added
							// back afterwards.
							var existingMaps = entity.Maps.ToList();

							LoadSettingsBrowser.SyncSetting.Entities[entity.Name].Maps.Clear();

							foreach (var fieldMap in existingMaps)
							{
								LoadSettingsBrowser.SyncSetting.Entities[entity.Name].Maps.Add(fieldMap);
							}
						}
					}
				}
				
				// The models are refreshed after reconciliation so that the destination model
				// assigned to the tree below is current.
				LoadSettingsBrowser.SyncSetting.RefreshModels();

				LoadSettingsBrowser.Tree.CurrentDbDataModel = LoadSettingsBrowser.SyncSetting.DestinationDataModel;
				LoadSettingsBrowser.RefreshTree();
				LoadSettingsBrowser.Tree.SetEntity(null);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
