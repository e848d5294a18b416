/*
 * Picks the CDC trigger generator from the provider's SqlProvider value and defines one subclass
 * per database. TriggerGeneratorSql and TriggerGeneratorSybase use the base scripts unchanged.
 * TriggerGeneratorOracle, TriggerGeneratorDb2 and TriggerGeneratorMySql override the trigger
 * header and row prefix, and the Oracle one also overrides the insert body and drop. Any other
 * provider raises a TransferException naming the provider's description.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	public class TriggerGeneratorFactory
	{
		public static CdcTriggerGenerator Create(CdcTriggerOptions options)
		{
			switch (options.DbInfo.GetProvider().SqlProvider)
			{
				case DataProviderType.SqlServer:
					return new TriggerGeneratorSql(options);
				case DataProviderType.DB2:
					return new TriggerGeneratorDb2(options);
				case DataProviderType.MySql:
					return new TriggerGeneratorMySql(options);
				case DataProviderType.Oracle:
					return new TriggerGeneratorOracle(options);
				case DataProviderType.Sybase:
					return new TriggerGeneratorSybase(options);
				default:
					throw new TransferException(string.Format(
						Selmerel.Localization.Localizable.Messages.DatabaseP0IsNotSupportedForTriggerBasedCDC.Text,
						options.DbInfo.DataProvider.GetDescription()));
			}
		}
	}

	/// <summary>
	/// Uses every base default: FOR-style CREATE TRIGGER reading INSERTED or DELETED, plus the
	/// sysobjects drop.
	/// </summary>
	class TriggerGeneratorSql : CdcTriggerGenerator
	{
		public TriggerGeneratorSql(CdcTriggerOptions cdc)
			: base(cdc)
		{
		}

		public override DataProviderType DbProviderType
		{
			get { return DataProviderType.SqlServer; }
		}
	}

	class TriggerGeneratorSybase : CdcTriggerGenerator
	{
		public TriggerGeneratorSybase(CdcTriggerOptions cdc)
			: base(cdc)
		{
		}

		public override DataProviderType DbProviderType
		{
			get { return DataProviderType.Sybase; }
		}
	}
	class TriggerGeneratorOracle : CdcTriggerGenerator
	{

		public TriggerGeneratorOracle(CdcTriggerOptions cdc)
			: base(cdc)
		{
		}

		public override DataProviderType DbProviderType
		{
			get { return DataProviderType.Oracle; }
		}

		/// <summary>
		/// Returns :new for every change type, Delete included.
		/// </summary>
		protected override string GetPrefix(ChangeTypes changeType)
		{
			return ":new";
		}

		/// <summary>
		/// Inserts one row per fired row using VALUES, wrapped in BEGIN and END.
		/// </summary>
		protected override string GetInsert(Table cdcTabe, ChangeTypes changeType)
		{
			var query = $"FOREACH ROW\r\n            BEGIN\r\n            INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTabe)} ) VALUES ( {GetValueStr(cdcTabe, GetPrefix(changeType), changeType)} ) \r\n            END";
			return query;
		}

		protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes changeType, string name)
		{
			var query = $"CREATE OR REPLACE TRIGGER {name} ON {DataTableName} AFTER {GetChangeTypeStr(changeType)}\\n{GetInsert(cdcTable, changeType)}";
			return query;
		}

		/// <summary>
		/// A null drop makes the base emit only the create script, with no batch terminator. CREATE
		/// OR REPLACE takes the place of a separate drop.
		/// </summary>
		protected override string GenerateDropTrigger(string schema, string triggerName)
		{
			return null;
		}
	}
	class TriggerGeneratorDb2 : CdcTriggerGenerator
	{
		public TriggerGeneratorDb2(CdcTriggerOptions cdc)
			: base(cdc)
		{
		}

		public override DataProviderType DbProviderType
		{
			get { return DataProviderType.DB2; }
		}

		/// <summary>
		/// Argument positions: {0} name, {1} table, {2} action, {3} insert body, {4} prefix. This
		/// gives e.g. "CREATE TRIGGER T AFTER INSERT OF tbl REFERENCING NEW AS NEW_ROW", then the
		/// insert.
		/// </summary>
		protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes changeType, string name)
		{
			var query = string.Format( "CREATE TRIGGER {0} AFTER {2} OF {1} REFERENCING NEW AS {4}\n{3}",
				name, DataTableName, GetChangeTypeStr(changeType), GetInsert(cdcTable, changeType), GetPrefix(changeType));
			return query;
		}

		/// <summary>
		/// Matches the REFERENCING alias above, and GetValueStr also uses it to qualify columns.
		/// </summary>
		protected override string GetPrefix(ChangeTypes changeType)
		{
			return "NEW_ROW";
		}
	}

	class TriggerGeneratorMySql : CdcTriggerGenerator
	{
		public TriggerGeneratorMySql(CdcTriggerOptions cdc)
			: base(cdc)
		{
		}

		public override DataProviderType DbProviderType
		{
			get { return DataProviderType.MySql; }
		}

		/// <summary>
		/// Argument positions: {0} name, {1} table, {2} action. The action string fills {2} both
		/// times it appears.
		/// </summary>
		protected override string GenerateCreateTrigger(Table cdcTable, ChangeTypes changeType, string name)
		{
			var query = string.Format("CREATE TRIGGER {0} AFTER {2} ON {1}\\n{2}",
				name, DataTableName, GetChangeTypeStr(changeType));
			return query;
		}

		protected override string GetPrefix(ChangeTypes changeType)
		{
			// NEW is returned for every change type.
			return "NEW";
		}
	}
}
