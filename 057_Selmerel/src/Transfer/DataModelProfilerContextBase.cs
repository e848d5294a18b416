/*
 * Holds the settings shared by the primary-key and foreign-key profiling contexts: the source
 * connection, the data model path and view, the entity and table name filters, the key types, the
 * result and output paths, and the entities being profiled. IsEntityEligible decides whether an
 * entity is profiled. It accepts either every entity or only names returned by the inherited
 * GetEntities.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class DataModelProfilerContextBase : DataModelOperationsContextBase
	{
		public NamedObjectList<ProfileEntity> ProfileEntities { get; } = new();

		private HashSet<string> EntityNameHash
		{
			get
			{
				// The set is filled lazily on first use. Emptiness is the only marker, so if
				// GetEntities returns no names, every later read calls it again.
				if (_entityNameHash.Count == 0)
				{
					_entityNameHash = new HashSet<string>(GetEntities());
				}

				return _entityNameHash;
			}
		}

		private HashSet<string> _entityNameHash = new HashSet<string>();

		[Parameterize(82, ValueType = ParameterValueType.DatabaseConnection, Required = true,
		ParameterLabel = "Source Database Connection", Description = ParameterDescription.DataModelBase.SourceDatabaseConnection)]
		public override string DatabaseConnectionName { get; set; } = string.Empty;

		[Parameterize(94, ValueType = ParameterValueType.DataModelView,
			ParameterLabel = "Data Model View", Description = ParameterDescription.DataModelBase.DataModelViewName)]
		public override string DataModelViewName { get; set; } = string.Empty;

		[Parameterize(98, ValueType = ParameterValueType.Text,
			ParameterLabel = "Entity Names", Description = ParameterDescription.DataModelBase.EntityNames)]
		public override string EntityNames { get; set; } = string.Empty;

		[Parameterize(102, ValueType = ParameterValueType.Text,
			 ParameterLabel = "Table Names", Description = ParameterDescription.DataModelBase.TableNames)]
		public override string TableNames { get; set; } =  string.Empty;

		[Parameterize(105)]
		public bool ProcessAllEntities { get; set; } = true;

		/// <summary>
		/// The default comes from KeyDetector.KeyTypes.
		/// </summary>
		public CoreDbType[] KeyTypes { get; set; } = KeyDetector.KeyTypes;

		[Parameterize(108)]
		public FilePath ResultsFilePath { get; set; } = new();

		[ParameterizeFilePath(86, FileTypesAllowed = new[] { FileType.XmlMappingFileX },
			ParameterLabel = "Source Data Model Path", Description = ParameterDescription.DataModelBase.SourceDataModelFilePath)]
		public override FilePath DataModelFilePath
		{
			get => _dataModelFilePath;
			// The setter goes through the inherited SetDataModelPath instead of assigning the
			// backing field directly.
			set => SetDataModelPath(value);
		}

		[Parameterize(109)]
		public FilePath OutputDataModelFilePath { get; set; } = new();

		public bool IsEntityEligible(string entityName)
		{
			// While ProcessAllEntities is true, which is the default, the name set is never built.
			return ProcessAllEntities || EntityNameHash.Contains(entityName);
		}
	}
}
