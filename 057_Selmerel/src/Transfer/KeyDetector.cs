/*
 * Base for background tasks that profile database columns as key candidates. It gets a profiler
 * context, either deserialized from the task's XML or passed in, and initializes it after the base
 * task; the database, data model and entities all come from that context. Subclasses build
 * SqlQuery objects, optionally adding null-sum columns and sampling, then call GetCounts.
 * GetCounts generates SQL for the context's database, runs it on a fresh connection and lets a
 * filler callback read KeyCounts from the reader. GetTaskResultXml serializes the context back
 * without its data model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System.Data;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
	public abstract class KeyDetector : BackgroundTaskImpBase
	{
		protected KeyDetector(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData, Type profileContextType)
			: base(context, "KeyDetector")

		{
			Context = context;
			// The task XML is deserialized as profileContextType; the as cast leaves
			// ProfileContext null if that type does not derive from DataModelProfilerContextBase.
			ProfileContext = XmlConverter.XmlToClassObject(itemData.TaskInfo, profileContextType) as DataModelProfilerContextBase;
		}

		protected KeyDetector(IFlowRuntimeContext context, DataModelProfilerContextBase priflContext)
			: base(context, "KeyDetector")
		{
			Context = context;
			ProfileContext = priflContext;
		}

		protected DataModelProfilerContextBase ProfileContext { get; }

		DatabaseInfo DbInfo => ProfileContext.DbInfo;

		protected DataModelDocumentBase DataModel => ProfileContext.DataModel;

		protected IDbMetaObjectList MetaObjects => DataModel.DbDataModel.MetaObjects;

		protected NamedObjectList<ProfileEntity> ProfileEntities => ProfileContext.ProfileEntities;

		protected bool IsCancelled => Context.CancellationToken.IsCancellationRequested;

		/// <summary>
		/// Column aliases; NullCount is the default alias of both null-sum helpers.
		/// </summary>
		public const string DistinctCount = "DistinctCount";
		public const string TotalCount = "TotalCount";
		public const string NullCount = "NullCount";
		public const string MatchingCount = "MatchingCount";

		public static readonly CoreDbType[] KeyTypes =
			{
				CoreDbType.Decimal, CoreDbType.Int16, CoreDbType.Int32, CoreDbType.Int64, CoreDbType.VarChar,
				CoreDbType.NVarChar, CoreDbType.Number, CoreDbType.Char, CoreDbType.Guid, CoreDbType.Date,
				CoreDbType.DateTime
			};

		private static readonly Dictionary<DataType, List<CoreDbType>> KeyCompatibleDataTypes =
			new()
			{
				{
					DataType.Boolean, [CoreDbType.Boolean]
				},
				{
					DataType.Integer, [CoreDbType.UByte, CoreDbType.SByte]
				},
				{
					DataType.Integer,
					[
						CoreDbType.Int16, CoreDbType.Int32, CoreDbType.UInt16, CoreDbType.Single, CoreDbType.Decimal
					]
				},
				{
					DataType.Int32Nullable,
					[
						CoreDbType.Int16, CoreDbType.Int32, CoreDbType.UInt16, CoreDbType.Single, CoreDbType.Decimal
					]
				},
				{
					DataType.String,
					[
						CoreDbType.VarChar, CoreDbType.NVarChar, CoreDbType.Char, CoreDbType.NChar, CoreDbType.Xml,
						CoreDbType.VarBinary, CoreDbType.Text
					]
				},
				{
					DataType.Real,
					[
						CoreDbType.Single, CoreDbType.Decimal
					]
				},
				{
					DataType.SingleNullable,
					[
						CoreDbType.Single, CoreDbType.Decimal
					]
				},
				{
					DataType.Real, [CoreDbType.Double, CoreDbType.Decimal]
				},
				{
					DataType.DoubleNullable,
					[
						CoreDbType.Double, CoreDbType.Decimal
					]
				},
				{
					DataType.Decimal, [CoreDbType.Decimal]
				},
				{
					DataType.Int16Nullable,
					[
						CoreDbType.Int16, CoreDbType.Int32, CoreDbType.UInt16, CoreDbType.Single, CoreDbType.Decimal
					]
				},
				{
					DataType.Integer, [CoreDbType.Int64, CoreDbType.UInt32, CoreDbType.Decimal]
				},
				{
					DataType.Int64Nullable,
					[
						CoreDbType.Int64, CoreDbType.UInt32, CoreDbType.Decimal
					]
				},
				{
					DataType.Guid, [CoreDbType.Guid]
				},
				{
					DataType.Date, [CoreDbType.Date, CoreDbType.DateTime, CoreDbType.Timestamp, CoreDbType.Time]
				},
				{
					DataType.Date,
					[
						CoreDbType.Date, CoreDbType.DateTime, CoreDbType.Timestamp, CoreDbType.Time
					]
				}
			};

		/// <summary>
		/// Adds SUM(CASE WHEN expression = NULL THEN 1 ELSE 0) under columnAlias, so a single
		/// result column tallies the rows that the comparison with SqlNull matches.
		/// </summary>
		protected static void AddNullSumForColumn(SqlQuery query, SqlExpression expression,
			string columnAlias = NullCount)
		{
			query.Select.AddColumn(new SqlFunction("SUM",
				new SqlCase(
					new SqlBinaryOperator(
					expression, 
					new SqlNull(), 
					SqlBinaryOperatorType.Equal),
					new SqlConstant(1), 
					new SqlConstant(0))
			), columnAlias);
		}

		/// <summary>
		/// Works like AddNullSumForColumn, but a row counts once if any of the fields compares
		/// equal to null. fields must be non-empty, since First throws on an empty sequence.
		/// </summary>
		protected static void AddNullSumForMultipleColumns(SqlQuery query, IEnumerable<DbLayoutField> fields,
			string columnAlias = NullCount)
		{
			var fieldsArray = fields.ToArray();

			SqlExpression condition =
				new SqlBinaryOperator(
					new SqlColumn(fieldsArray.First().Name), 
					new SqlNull(),
					SqlBinaryOperatorType.Equal);

			// Add the rest of the expressions using the OR operator
			foreach (var field in fieldsArray.Skip(1))
			{
				// Left-nests the OR chain: for fields A, B, C the condition becomes ((A = NULL OR
				// B = NULL) OR C = NULL).
				condition = new SqlBinaryOperator(
					condition, 
					new SqlBinaryOperator(new SqlColumn(field.Name), new SqlNull(), SqlBinaryOperatorType.Equal),
					SqlBinaryOperatorType.Or);
			}

			query.Select.AddColumn(new SqlFunction("SUM",
				new SqlCase(condition, new SqlConstant(1), new SqlConstant(0))
			), columnAlias);
		}


		protected override void OnInitialize()
		{
			base.OnInitialize();
			// The profile context is initialized only after the base task's own initialization,
			// using the same runtime context.
			ProfileContext.Initialize(Context);
		}
		
		private  void AddSqlTrace(string entity, string sql)
		{
			var item = new TraceItem()
			{
				Message = $"Profiling {entity} for Primary Key",
				AdditionalInfoType = AdditionalInfoType.SqlStatement,
				SqlStatement = sql
			};
			Context.AddTrace(item);
		}

		/// <summary>
		/// Expects a single result row holding two columns per field. Field i is filled from offset
		/// i * 2, so with fieldCount 3 the filler starts at ordinals 0, 2 and 4. The generated SQL
		/// is traced first, and the connection, command and reader are disposed on return.
		/// </summary>
		protected KeyCounts[] GetCounts(SqlQuery query, string entity, Action<KeyCounts, IDataReader, int> filler,
			int fieldCount = 1)
		{
			var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

			AddSqlTrace(entity, sql);

			using var con = DbInfo.GetProvider().CreateConnection(DbInfo);
			con.Open();
			using var cmd = DbInfo.GetProvider().CreateCommand(sql, con, (System.Data.IDbTransaction)null);
			using var reader = cmd.ExecuteReader();
			reader.Read();

			var counts = new KeyCounts[fieldCount];

			for (int i = 0; i < fieldCount; i++)
			{
				counts[i] = new KeyCounts();
				filler(counts[i], reader, i * 2);
			}

			return counts;
		}
		
		/// <summary>
		/// Variant without tracing that reads one KeyCounts per result row, each filled from offset
		/// 0. fieldCount sizes the array, and slots beyond the rows returned stay null.
		/// </summary>
		protected KeyCounts[] GetCounts(SqlQuery query, Action<KeyCounts, IDataReader, int> filler,
			int fieldCount = 1)
		{
			var sql = DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
			using var con = DbInfo.GetProvider().CreateConnection(DbInfo);
			con.Open();
			using var cmd = DbInfo.GetProvider().CreateCommand(sql, con, (System.Data.IDbTransaction)null);
			using var reader = cmd.ExecuteReader();

			var counts = new KeyCounts[fieldCount];
			int index = 0;
			while (reader.Read())
			{
				counts[index] = new KeyCounts();
				filler(counts[index], reader, 0);
				index++;
			}
			return counts;
		}

		public override string GetTaskResultXml()
		{
			DataModelDocument document = ProfileContext.DataModel;
			// The data model is detached only while serializing, so it is left out of the XML,
			// then restored so the context stays usable.
			ProfileContext.DataModel = null;
			var resultXml = XmlConverter.ClassObjectToXml(ProfileContext, null, null);
			ProfileContext.DataModel = document;
			return resultXml;
		}

		protected static void AddSampling(SqlQuery query, KeyOptions options)
		{
			// NoSampling leaves the FROM clause unsampled; any other type passes its value through
			// to the generated SQL.
			if (options.SampleSizeType == SampleSizeType.NoSampling) return;

			query.From.Sample = new SqlSample
			{
				SampleType = options.SampleSizeType,
				SampleValue = options.SampleSizeValue
			};
		}

		public static IEnumerable<CoreDbType> GetKeyCompatibleCoreDbTypes(DataType dataType)
		{
			// A data type with no entry yields an empty sequence rather than null.
			return KeyCompatibleDataTypes.GetValueOrDefault(dataType, []) ?? Enumerable.Empty<CoreDbType>();
		}
	}
}
