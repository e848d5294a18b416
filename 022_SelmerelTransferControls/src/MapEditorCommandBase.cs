/*
 * Abstract base for the map editor commands, giving each one the MapViewManager it reads plus
 * helpers that add, convert and copy field maps. AddNewMapping and ConvertMap work on the map
 * returned by GetCurrentMapper, while the all-sets helpers hand a clone per set to AddMapper,
 * which replaces any map already on that destination.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public abstract class MapEditorCommandBase : Selmerel.IDE.CommandBase
	{
		public MapEditorCommandBase()
		{
			// These are defaults, and derived constructors run after this one, so their Name and
			// image assignments win.
			Name = GetType().Name;
			Category = "MapEditor";
            MenuImage = ToolbarImage = GetImage(Selmerel.Localization.Localizable.Images.TransferNew16);
		}

		/// <summary>
		/// Must be assigned before any member here or in derived commands runs, since they read it
		/// without a null check.
		/// </summary>
		public MapViewManager MapViewManager { get; set; }

		protected int SelectedMappingSetIndex { get { return MapViewManager.CurrentMappingSetIndex;  } }

		public IMapEditorControl MapEditor { get { return MapViewManager.CurrentMapEditorView; } }

		public override bool PopupEnabled { get { return Enabled; } }

		protected void ActivatePivotProperties()
		{
			((MapperProperties)IdeManager.GetDockableWindowInnerControl("MappingProperties")).RecordMapper = MapViewManager.Mapper;
			IdeManager.ActivateDockableWindow("MappingProperties", true);
		}

		/// <summary>
		/// Returns the selected map, or else a NullMapper wrapping the selected destination path so
		/// an unmapped destination can still be converted, or null when nothing is selected.
		/// </summary>
		private FieldMapperBase GetCurrentMapper()
		{
			if (MapViewManager.CurrentMapper != null)
				return MapViewManager.CurrentMapper;

			var dest = MapViewManager.CurrentMapEditorView.SelectedDestinationPath;
			if (dest == null)
				return null;
			
			return new NullMapper(dest);
		}

		protected void AddNewMapping(Type newMapperType)
		{
			var mapper = GetCurrentMapper();
			if (mapper == null)
				return;
			var newMapper = MapConverter.ConvertTo(newMapperType, mapper);
			MapViewManager.CurrentMappingSet.FieldMappers.Add(newMapper);
			MapViewManager.CurrentMapper = newMapper;
		}

		protected void ConvertMap(Type newMapperType)
		{
			var oldMapper = GetCurrentMapper();
			if (oldMapper == null)
				return;
			var converted = MapConverter.ConvertTo(newMapperType, oldMapper);
			MapViewManager.CurrentMappingSet.FieldMappers.Remove(oldMapper);
			MapViewManager.CurrentMappingSet.FieldMappers.Add(converted);
			MapViewManager.CurrentMapper = converted;
		}

		protected void ApplySelectedMapperToAllSets(FieldMapperBase mapper, RecordMapperBase recordMapper)
		{
			foreach (RecordMappingSet set in recordMapper.MappingSets)
			{
				var clone = (FieldMapperBase) mapper.Clone();
				AddMapper(set, clone);
			}
		}

		/// <summary>
		/// Works like ApplySelectedMapperToAllSets, but each clone's source path is set to that
		/// set's DriverFieldName.
		/// </summary>
		protected void MapDestinationToUnpivotFieldInAllSets(DirectMapperBase mapper, RecordMapperBase recordMapper)
		{
			foreach (RecordMappingSet set in recordMapper.MappingSets)
			{
				var clone = (DirectMapperBase)((FieldMapperBase) mapper).Clone();
				clone.SourceFieldPath = set.DriverFieldName;
				AddMapper(set, clone);
			}
		}

		/// <summary>
		/// Drops the first map found on the clone's destination before adding, so the clone takes
		/// its place.
		/// </summary>
		private void AddMapper(RecordMappingSet set, FieldMapperBase clone)
		{
			var index = set.FieldMappers.IndexOf(clone.DestinationFieldPath);
			if (index >= 0)
				set.FieldMappers.RemoveAt(index);
			set.FieldMappers.Add(clone);
		}
	}
}
