using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Base class for All Data Warehousing Load Strategies. 
    /// </summary>
    public abstract class DataflowItemDataDwLoad : DataflowItemDataWriteStrategyDb, IHasDbProviderFilter
    {
        /// <summary>
        /// Meta built from the layout, cached until the action is renamed or modified.
        /// </summary>
        public BaseLayout Meta;

        /// <summary>
        /// Cached model; cleared only by ResetDataModel.
        /// </summary>
        private IDbDataModel _DataModel;

        /// <summary>
        /// Creates the builder that derived classes use to build their layout.
        /// </summary>
        protected abstract IDbLayoutBuilder CreateDbLayoutBuilder();

        /// <summary>
        /// Database fields of the layout.
        /// </summary>
        public IEnumerable<DbLayoutField> DbFields => DbLayout.DbFields;

        /// <summary>
        /// Returns The data model based on DbInfo property.
        /// </summary>
        [XmlIgnore]
        public IDbDataModel DataModel
        {
            get
            {
                if (_DataModel != null)
                {
                    return _DataModel;
                }

                // Null is returned when no database is named or the provider is not an
                // IAdmDbProvider; in both cases nothing is cached, so later calls try again.
                if (string.IsNullOrEmpty(DbInfo.Database) || DbInfo.GetProvider() is not IAdmDbProvider provider)
                {
                    return null;
                }

                _DataModel = provider.GetModel(DbInfo) as IDbDataModel;

                return _DataModel;
            }
        }

        [XmlIgnore, System.Text.Json.Serialization.JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            get
            {
                // Each read replaces the filter on DbInfo with SQL Server only.
                DbInfo.providerFilter = new() { DataProviderType.SqlServer };
                return DbInfo.providerFilter;
            }
        }

        /// <summary>
        /// Method that clears the Model property so that
        /// Model object is created each time it is called.
        /// </summary>
        public void ResetDataModel()
        {
            _DataModel = null;
        }

        /// <summary>
        /// Meta of this load, built on first use and kept in the Meta field.
        /// </summary>
        public override IMetaObject DisplayMeta => Meta ??= BuildMeta();
        internal bool IsRuntime { get; set; }

        /// <summary>
        /// Same as the display meta.
        /// </summary>
        public override IMetaObject InboundMeta => DisplayMeta;

        /// <summary>
        /// This load has no outbound meta.
        /// </summary>
        public override IMetaObject OutboundMeta => null;

        /// <summary>
        /// Output portst that this load supports
        /// </summary>
        public override WritePorts OutputPorts => WritePorts.None;

        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;


        /// <summary>
        /// Edit commands and all field properties are disabled for SQL Server targets.
        /// </summary>
        public bool DisableEditCommands => DbInfo?.DataProvider == DataProviderType.SqlServer;


        public override FieldPropertyTypes[] SupportedFieldProperties => DwFieldsEditorHelper.GetFactFieldPropertyTypesForEditor(DbInfo);


        public virtual FieldPropertyTypes[] DisabledFieldProperties
        {
            get
            {
                if (DbInfo?.DataProvider == DataProviderType.SqlServer)
                {
                    return SupportedFieldProperties;
                }

                return Array.Empty<FieldPropertyTypes>();
            }
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // The meta carries the action name, so a rename drops the cache and the next read
            // rebuilds it.
            Meta = null;
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            Meta = null;
        }

        /// <summary>
        /// Builds the meta based on the layout. 
        /// Derived classes can use this method to create the metadata
        /// and fill their Meta Field.
        /// </summary>
        /// <returns></returns>
        private BaseLayout BuildMeta()
        {
            // If no data model is available, just exit.
            if (DataModel is null)
                return null;

            //if in runtime context, always build meta from layout
            if (IsRuntime)
            {
                // At runtime the stored layout is used as is instead of being rebuilt from the
                // database.
                return Layout;
            }

            // If no table is selected, just exit.
            if (string.IsNullOrWhiteSpace(TableInfo?.Name))
                return null;

            var layout = BuildLayout();

            return layout;
        }

        protected virtual DbLayout BuildLayout()
        {
            var builder = CreateDbLayoutBuilder();
            var layout = builder.Build();
            // The built layout takes the action name, the same name cached meta depends on.
            layout.Name = Name;
            return layout;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            return MetaUsage.Inbound;
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            DbLayoutBuilder loadLayoutBuilder = new DbLayoutBuilder(DbInfo, TableInfo);
            var layout = (DbLayout)loadLayoutBuilder.BuildRecordLayout();

            layout.ReaderOptions = DbLayout.ReaderOptions;
            layout.WriterOptions = DbLayout.WriterOptions;

            Layout = layout;
        }

        public override bool CanAddElement(string objectPath)
        {
            // Elements are never added by hand; the layout comes from the table.
            return false;
        }

        public override void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
        {
        }
    }
}
