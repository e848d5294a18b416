/*
 * Stores a TransferSetting in one XML data field and rebuilds it on load. On save the whole
 * setting is serialized into that field. On load it is deserialized, then PerformPostLoad runs a
 * fixed sequence: version check, shared-layout substitution, loading of separately saved layouts,
 * database type repair, defaulting of missing layouts and mapper, and wiring of the mapper to the
 * final layouts. The version parsed during that sequence is kept in instance fields and read
 * afterwards by ResolveWriterOptions, so ProcessSettingVersion must run first for the same
 * setting.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using System;
using System.Data;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The DMSettingPersister class is an implementation of <see cref="ObjectPersister{TransferSetting}"/>, that is
    /// responsible for persisting <see cref="TransferSetting"/> object, i.e. saving and loading of
    /// <see cref="TransferSetting"/> to the underlying database. Although the name is DM, it has nothing to do with any
    /// legacy product components.
    /// </summary>
    public class DMSettingPersisterImpl : ObjectPersister<TransferSetting>
    {
        /// <summary>
        /// Major part of the setting version from the most recent ProcessSettingVersion call;
        /// ResolveWriterOptions does nothing when it is 5 or more.
        /// </summary>
        private int _MajorVersion;

        /// <summary>
        /// Minor part of the setting version; only the version check reads it.
        /// </summary>
        private int _MinorVersion;

        public DMSettingPersisterImpl()
            :
            base("Transfer Setting", "TransferSetting")
        { }

        /// <summary>
        /// Creates a <see cref="TransferSetting"/> object from the fields of given CPTopObject
        /// </summary>
        protected override TransferSetting CreateObject(CPTopObject cpo)
        {
            // The whole setting lives in this single field, so a null or empty value leaves
            // nothing to deserialize and is rejected with a TransferException before the converter
            // is called.
            var xml = (string)cpo.GetValue(XmlDataFieldName);

            if (string.IsNullOrEmpty(xml))
                throw new TransferException(Messages.InvalidSetting_NoXMLDataWasFound.Text, null);

            var obj = ConvertXmlToClassObject(xml);

            return obj;
        }

        /// <summary>
        /// Retrieves the field values from the TransferSetting object and sets the CPTopObject's properties.
        /// </summary>
        protected override void FillCPObjectElements(CPTopObject cpo, TransferSetting obj, IDbConnection connection)
        {
            // All of the setting's state goes into this one field; no other column is filled here.
            cpo.SetValue(XmlDataFieldName, ConvertClassObjectToXml(obj));
        }

        /// <summary>
        /// Loads associated objects, set the IsSharedLayout flag and assigns the mappers' layouts
        /// </summary>
        protected override void PerformPostLoad(TransferSetting obj, IDbConnection connection)
        {
            TransferSetting setting = obj;

            // Must come first: it rejects unsupported versions before any layout is loaded, and it
            // fills _MajorVersion, which the final ResolveWriterOptions call reads.
            ProcessSettingVersion(setting);
            
            // A shared layout is swapped for the copy stored under its layout id. If no such
            // record exists, the embedded layout is kept and its shared flag is cleared.
            ProcessSharedLayouts(connection, setting);

            // Only layouts that are still null after the shared pass are filled, and only when a
            // non-zero id is stored. A failed lookup leaves them null for the defaults below.
            LoadAnySeparatelySavedLayouts(setting, connection);

            if (setting.Destination is DbLayout)
            {
                // Runs before the name and mapper steps, on the destination layout as loaded or
                // substituted above.
                AssignDatabaseTypesIfMissing(setting.Destination);
            }

            // A side that is still missing gets an empty DelimitedLayout, so the name and mapper
            // assignments below never see null.
            if (setting.Source is null)
            {
                // for rest transfer setting 
                setting.Source = new DelimitedLayout();
            }
            
            if (setting.Destination is null)
            {
                // for rest transfer setting 
                setting.Destination = new DelimitedLayout();
            }
            
            // The fixed names overwrite any stored name, including that of a shared layout just
            // loaded.
            setting.Source.Name = "Source";
            setting.Destination.Name = "Destination";
            
            // Both layouts are non-null by now, so this depends only on Mapper being null. For
            // example, a tree layout on either side gives a TreeMapper, and two flat layouts give
            // a OneToOneMapper.
            if (setting.Mapper == null && (setting.Source != null && setting.Destination != null))
            {
                // if one or both have a complex layout, then give priority to the tree mapper
                if (setting.Source is ITreeLayout || setting.Destination is ITreeLayout)
                    setting.Mapper = new TreeMapper();
                else
                    setting.Mapper = new OneToOneMapper();
            }

            if (setting.Source is ITreeLayout || setting.Destination is ITreeLayout)
            {
                if (setting.Mapper is not TreeMapper)
                {
                    // An existing non-tree mapper is converted when either side is a tree layout.
                    // Only its first mapping set is passed on, so MappingSets must hold at least
                    // one entry.
                    var treeMapper = new TreeMapper(setting.Source, setting.Destination, setting.Mapper.MappingSets[0]);
                    setting.Mapper = treeMapper;
                }
            }
            
            // The mapper is pointed at the final layout objects, after every replacement above, so
            // it never refers to a layout that was swapped out.
            setting.Mapper.SourceLayout = setting.Source;
            setting.Mapper.DestinationLayout = setting.Destination;

            if (setting.Destination is DbLayout)
            {
                // Runs last, once the version is known; for settings of major version 5 or later
                // the call returns without changes.
                ResolveWriterOptions(setting.Destination.WriterOptions as DbWriterOptions);
            }
        }

        private void ProcessSettingVersion(TransferSetting setting)
        {
            if (string.IsNullOrEmpty(setting.SettingVersion))
                throw new CPPersistenceException(Messages.ThisVersionOfTheTransferSettingIsNotSupported.Text);

            // The version must have the form "major.minor" with numeric parts. For example, "4.2"
            // gives major 4 and minor 2. A string without a dot throws at versions[1], and
            // non-numeric parts throw in Convert.ToInt32.
            var versions = setting.SettingVersion.Split('.');
            
            _MajorVersion = Convert.ToInt32(versions[0]);
            _MinorVersion = Convert.ToInt32(versions[1]);

            // The major and minor numbers are checked as a pair: the minor limit applies only to
            // major version 3, so "3.5", "4.6" and "6.0" pass, while "2.9" and "3.6" are rejected.
            if (_MajorVersion < 3 || (_MajorVersion == 3 && _MinorVersion > 5))
                throw new CPPersistenceException(string.Format(Messages.TheVersionP0OfTheTransferSettingIsNotSupportedWithThisVersionOfTheApplication.Text, setting.SettingVersion));
        }

        private void ProcessSharedLayouts(IDbConnection connection, TransferSetting setting)
        {
            // The property pattern skips a null layout, leaving that side to
            // LoadAnySeparatelySavedLayouts.
            if (setting.Source is { IsSharedLayout: true })
            {
                var layout = LoadLayout(setting.SourceLayoutId, connection);
                if (layout is not null)
                    setting.Source = layout;
                else
                    setting.Source.IsSharedLayout = false;
            }

            if (setting.Destination is { IsSharedLayout: true })
            {
                var layout = LoadLayout(setting.DestinationLayoutId, connection);
                if (layout is not null)
                    setting.Destination = layout;
                else
                    setting.Destination.IsSharedLayout = false;
            }
        }

        /// <summary>
        /// Method assigns Database Types if the Layout doesn't have any database types
        /// and the layout is a DbLayout.
        /// </summary>
        /// <param name="layout"></param>
        private void AssignDatabaseTypesIfMissing(BaseLayout layout)
        {
            var dbLayout = (DbLayout)layout;
            // The caller has already checked that the layout is a DbLayout. The provider comes
            // from its database info and decides which type names are known.
            var serverProvider = dbLayout.DbInfo.GetProvider();

            foreach (DbLayoutField field in layout.Fields)
            {
                // Fields with no data type have nothing to check against and keep their DB type
                // name.
                if(field.DataType == default)
                    continue;

                // For example, a field whose DbDataTypeName names a provider type with a different
                // DataType counts as missing, as does an unknown or empty name; for such fields
                // the provider's SetDefaultDbType is called.
                var missingMetaDbType = string.IsNullOrEmpty(field.DbDataTypeName) ||
                                        !serverProvider.DbTypeProcessor.Contains(field.DbDataTypeName) ||
                                        serverProvider.DbTypeProcessor[field.DbDataTypeName].DataType != field.DataType;

                
                
                if(missingMetaDbType)
                {
                    serverProvider.SetDefaultDbType(field);
                }   
            }    
        }

        private void ResolveDataSources(TransferSetting setting)
        {
            // Reader options are resolved only for database sources and writer options only for
            // database destinations; lookup mappers are resolved only when the mapper is a
            // FlatRecordMapperBase.
            if (setting.Source is DbLayout)
                ResolveReaderOptions(setting.Source.ReaderOptions as DbReaderOptions);

            if (setting.Destination is DbLayout)
                ResolveWriterOptions(setting.Destination.WriterOptions as DbWriterOptions);

            if (setting.Mapper is FlatRecordMapperBase recordMapper)
                ResolveMappers(recordMapper);
        }

        private void ResolveMappers(FlatRecordMapperBase recordMapper)
        {
            foreach (RecordMappingSet mappingSet in recordMapper.MappingSets)
            {
                foreach (FieldMapperBase fieldMapper in mappingSet.FieldMappers)
                {
                    // Only table and multi-column lookup mappers carry database info that needs
                    // resolving; other field mappers are left as they are.
                    if (fieldMapper is TableLookupMapper || fieldMapper is MultiColumnLookupMapper)
                        ResolveMapper(fieldMapper as LookupMapperBase);
                }
            }
        }

        private void ResolveMapper(LookupMapperBase lookupMapperBase)
        {
            // A lookup mapper without database info is left unchanged. If its named data source is
            // not found, the mapper keeps its current info.
            if (lookupMapperBase.DbInfo is null)
                return;

            var dataSourcePersister = new DataSourcePersister();

            DataSource dataSource = null;

            try
            {
                dataSource = dataSourcePersister.Load(lookupMapperBase.DbInfo.DataSource);
            }
            catch (CPObjectNotFoundException)
            {
                return;
            }

            lookupMapperBase.DbInfo = dataSource.DatabaseInfo;
        }

        private void ResolveWriterOptions(DbWriterOptions dbWriterOptions)
        {
            if (_MajorVersion >= 5)
                return;

            // For versions below 5, a TableInfo is built from the table name and schema stored in
            // DbInfo. A CPObjectNotFoundException leaves TableInfo as it was.
            if (dbWriterOptions.DbInfo is null)
                return;

            try
            {
                dbWriterOptions.TableInfo = new TableInfo(dbWriterOptions.DbInfo.TableName, dbWriterOptions.DbInfo.TableSchema);
            }
            catch (CPObjectNotFoundException)
            {
            }
        }
        
        private void ResolveReaderOptions(DbReaderOptions dbReaderOptions)
        {
            if (dbReaderOptions.DbInfo is null)
                return;

            // Only reader options marked as using a data source are resolved; others keep their
            // stored DbInfo.
            if (!dbReaderOptions.UsingDataSource)
                return;

            var dataSourcePersister = new DataSourcePersister();

            DataSource dataSource = null;

            try
            {
                dataSource = dataSourcePersister.Load(dbReaderOptions.DbInfo.DataSource);
                // The table choice and create-new-table flag are copied onto the loaded data
                // source's info before that info replaces DbInfo, so they survive the swap.
                dataSource.DatabaseInfo.TableInfo = dbReaderOptions.DbInfo.TableInfo;
                dataSource.DatabaseInfo.CreateNewTable = dbReaderOptions.DbInfo.CreateNewTable;
            }
            catch (CPObjectNotFoundException)
            {
                return;
            }

            dbReaderOptions.DbInfo = dataSource.DatabaseInfo;
        }

        private void LoadAnySeparatelySavedLayouts(TransferSetting setting, IDbConnection connection)
        {
            // An id of zero means no separately saved layout exists.
            if (setting.Source is null && setting.SourceLayoutId != 0L)
                setting.Source = LoadLayout(setting.SourceLayoutId, connection);

            if (setting.Destination is null && setting.DestinationLayoutId != 0L)
                setting.Destination = LoadLayout(setting.DestinationLayoutId, connection);
        }

        /// <summary>
        /// Returns null when no layout has that id; any other exception propagates. A new
        /// LayoutPersister is created for each call.
        /// </summary>
        private BaseLayout LoadLayout(long layoutId, IDbConnection connection)
        {
            try
            {
                var layoutPersister = new LayoutPersister();
                return layoutPersister.Load(layoutId, connection);
            }
            catch (CPObjectNotFoundException)
            {
                return null;
            }
        }
    }
}
