/*
 * Wires the data model mapping commands to toolbars and defines them. The builder creates a new
 * command for each link and hands it the owner object it will act on. Each command reads the
 * owner's Map or mapping type whenever Enabled, Checked or Perform is evaluated, so nothing is
 * cached. Map and entity commands call into the owner's Map and then RefreshMappingControls so the
 * views show the new mapping. The field map type commands instead write the chosen type into their
 * context.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.Localization;
using CommandBase = Selmerel.IDE.CommandBase;

namespace Selmerel.TransferControls
{
	internal class DataModelMappingToolbarBuilder : Selmerel.IDE.ToolBarBuilderBase
	{
		#region Map Toolbars

		/// <summary>
		/// The auto-map command is bound to mapOwner and stays disabled while mapOwner.Map is null.
		/// </summary>
		public void BuildConfigToolBar(ToolBar toolbar, IMapOwner mapOwner)
		{
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandAutoMapDataModel() { MapOwner = mapOwner });
		}
		
		#endregion Map Toolbars

		#region Entity Toolbars

		/// <summary>
		/// Both entity commands share the same owner, so they are enabled and disabled together by
		/// the same Map and SourceEntity test.
		/// </summary>
		public void BuildFieldsGridToolBar(ToolBar toolbar, IMapEntityOwner mappingEntity)
		{
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandAutoMapEntity() { MapEntityOwner = mappingEntity });
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandClearMapEntity() { MapEntityOwner = mappingEntity });
		}

		#endregion Entity Toolbars

		#region Field Map Toolbars

		/// <summary>
		/// The four type commands share one context, and each reports Checked only when the
		/// context's MapType equals its own Type, so together they act as a one-of-four choice on
		/// the toolbar.
		/// </summary>
		public void BuildFieldsMapToolbar(ToolBar toolbar, IMapDataModelMapTypeOwner context)
		{
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandDataModelTypeNone() { Context = context });
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandDataModelTypeDirect() { Context = context });
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandDataModelTypeConstant() { Context = context });
			AddLink(toolbar.CommandLinks, new DataModelMappingCommandDataModelTypeExpression() { Context = context });
		}

        #endregion Field Map Toolbars
	}

	#region Map Commands

	
	/// <summary>
	/// Base for commands that act on a whole map; MapOwner must be assigned before Enabled is read,
	/// because Enabled dereferences it without a null check.
	/// </summary>
	public abstract class DataModelMappingCommandMapBase : CommandBase
	{
		public IMapOwner MapOwner { get; set; }

		public DataModelMappingCommandMapBase()
		{
			this.Category = "Data Model Mapping";
		}

		public override bool Enabled
		{
			get
			{
				return this.MapOwner.Map != null;
			}
		}
	}

	
	public class DataModelMappingCommandAutoMapDataModel : DataModelMappingCommandMapBase
	{
		public DataModelMappingCommandAutoMapDataModel()
		{
			this.Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapAll;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.automap16);
		}

		protected override void Perform()
		{
			try
			{
				this.MapOwner.Map.AutoMapDataModel();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
			finally
            {
                // Runs whether AutoMapDataModel succeeded or threw, so the controls are redrawn in
                // both cases.
                MapOwner.RefreshMappingControls();
            }

            // The exception is caught above, so the change notification is also raised on both
            // paths.
            MapOwner.RaiseChanged();
        }
	}

	
	public class DataModelMappingCommandClearAllMaps : DataModelMappingCommandMapBase
	{
		public DataModelMappingCommandClearAllMaps()
		{
			this.Descriptor = Localizable.Commands.DataModelMappingCommandClearAllMaps;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.ClearMap16);
		}

		protected override void Perform()
		{
            // An exception from ClearDataModelMaps leaves Perform before the refresh and
            // RaiseChanged run.
            MapOwner.Map.ClearDataModelMaps();
            MapOwner.RefreshMappingControls();
            MapOwner.RaiseChanged();
        }
	}

    #endregion Map Commands

    #region Entity Commands

    /// <summary>
    /// Base for commands that act on one destination entity of the map; MapEntityOwner must be
    /// assigned before Enabled is read.
    /// </summary>
    public abstract class DataModelMappingCommandEntityBase : CommandBase
    {
        public IMapEntityOwner MapEntityOwner { get; set; }
        
        public override bool Enabled
        {
            // Disabled when there is no map, no entity, or the entity has no source entity; the ?.
            // operator turns a null Entity into a failed test instead of an exception.
            get { return this.MapEntityOwner.Map != null && this.MapEntityOwner.Entity?.SourceEntity != null; }
        }

        public DataModelMappingCommandEntityBase()
        {
            this.Category = "Data Model Mapping";
        }
    }

   
    public class DataModelMappingCommandAutoMapEntity : DataModelMappingCommandEntityBase
    {
        public DataModelMappingCommandAutoMapEntity()
        {
            this.Descriptor = Localizable.Commands.DataModelMappingCommandAutoMapSelected;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.AutoMap18);
        }

        protected override void Perform()
        {
            try
            {
                // Maps the destination entity, found by name, from its source entity. The refresh
                // is inside the try, so it is skipped when auto-mapping throws, and no change
                // notification is raised here.
                this.MapEntityOwner.Map.AutoMapDestinationEntity(this.MapEntityOwner.Entity.Name, this.MapEntityOwner.Entity.SourceEntity);
                this.MapEntityOwner.RefreshMappingControls();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }

    
    public class DataModelMappingCommandClearMapEntity : DataModelMappingCommandEntityBase
    {
        public DataModelMappingCommandClearMapEntity()
        {
            this.Descriptor = Localizable.Commands.DataModelMappingCommandClearAllMaps;
            this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.ClearAutoMap18);
        }

        protected override void Perform()
        {
            // Removes the maps of the destination entity identified by its Name, then redraws the
            // mapping controls.
            this.MapEntityOwner.Map.ClearDestinationEntityMaps(this.MapEntityOwner.Entity.Name);
            this.MapEntityOwner.RefreshMappingControls();
        }
    }

    #endregion field Entity Commands

	#region Field Map Commands

	
	/// <summary>
	/// Checkable toggle for the fields control's split layout; FieldsControl must be set before
	/// Checked is read.
	/// </summary>
	public class DataModelMappingCommandFieldMapOrientation : CommandBase
	{
		public MappingFieldsControl FieldsControl { get; set; }

		public DataModelMappingCommandFieldMapOrientation()
		{
			this.Category = "Data Model Mapping";
			this.Descriptor = Localizable.Commands.DataModelMappingCommandOrientation;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Localizable.Images.AppVerticall16);
			IsCheckable = true;
		}

		public override bool Checked
		{
			// Checked means the split container is not horizontal.
			get { return !this.FieldsControl.IsSplitContainerHorizontal; }
		}

		protected override void Perform()
		{
			this.FieldsControl.ToggleSplitContainerOrientation();
		}
	}

	public abstract class DataModelMappingCommandDataModelType : CommandBase
	{
        public IMapDataModelMapTypeOwner Context { get; set; }
        /// <summary>
        /// Set by derived commands to the mapping type that each one selects.
        /// </summary>
        protected DataModelMapType Type { get; set; }

        public override bool Checked
		{
			get { return Context.MapType == this.Type; }
		}

		public override bool Enabled
		{
			get
			{
				// Requires Context to be a SyncMapDataMappingFieldMapControl; any other
				// implementation makes this cast throw InvalidCastException.
				var fieldMapControl = (SyncMapDataMappingFieldMapControl)this.Context;
				// Enabled only when the entity has a source, the field data is loaded, and that
				// field data reports CanWrite.
				return fieldMapControl.Entity?.SourceEntity != null && fieldMapControl.FieldsData != null && fieldMapControl.FieldsData.CanWrite;
			}
		}

		public DataModelMappingCommandDataModelType()
		{
			this.Category = "Data Model Mapping";
		}

		protected override void Perform()
		{
            // Checked is computed from Context.MapType, so the sibling type commands' checked
            // state follows this write with no further bookkeeping.
            this.Context.MapType = this.Type;
            this.Context.RefreshMappingControls();
		}
	}

	#endregion Field Map Commands
}
