/*
 * Builds a date dimension with one DimensionDate row per day in a range, either as SQL for a
 * database table or as a delimited text file. The table's layout and create and drop statements
 * come from the DimensionDate type through the persister code builder, and inserts are produced
 * lazily day by day; Build writes the drop, create and insert statements to OutputFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
	public class DateDimensionTableBuilder
	{
		private readonly DatabaseInfo DbInfo;
		private readonly TableInfo TableInfo;
		private readonly string OutputFile;

		public DateDimensionTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = null)
		{
			DbInfo = dbInfo;
			TableInfo = tableInfo;
			OutputFile = outputFile;
		}

		/// <summary>
		/// Leaves DbInfo and TableInfo unset, so the members that build SQL or layouts need the
		/// other constructor.
		/// </summary>
		public DateDimensionTableBuilder(string outputFile)
		{
			OutputFile = outputFile;
		}

		public SqlCreateTable BuildCreateTable()
		{
			return new PersisterSqlCodeDomBuilder(typeof (DimensionDate), DbInfo).BuildCreateTable(typeof(DimensionDate),
				TableInfo.Name);
		}

		public SqlBase BuildDropTable()
		{
			return new PersisterSqlCodeDomBuilder(typeof (DimensionDate), DbInfo).BuildDropTable(typeof(DimensionDate),
				TableInfo.Name);
		}

		public DbLayout BuildDbLayout()
		{
			var builder = new PersisterSqlCodeDomBuilder(typeof (DimensionDate), DbInfo);
			var table = builder.BuildTable(typeof (DimensionDate), TableInfo.Name,
				string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);

			DbInfo.GetProvider().ChangeProvider(table.Columns, TableInfo);
			
			var recordLayoutBuilder = new DbLayoutBuilder(DbInfo, table);
			var layout = (DbLayout)recordLayoutBuilder.BuildRecordLayout();

			SetDateDimensionFieldType(layout);

			return layout;
		}

		/// <summary>
		/// Marks the Date field as the business key and the Key field as primary key, looking each
		/// name up in upper case only when the provider uses upper-case names and does not allow
		/// case-sensitive ones, so Date becomes DATE.
		/// </summary>
		public static void SetDateDimensionFieldType(DbLayout layout)
		{
			string GetFieldName(string fieldName)
			{
				var provider = layout.DbInfo.GetProvider ();

				return provider.AllowsCaseSensitiveFieldNames || !provider.UseUpperCaseFieldNames? fieldName : fieldName.ToUpper();
			}

			((DbLayoutField)layout.Fields[GetFieldName("Date"), true]).ScdFieldType = ScdFieldType.BusinessKey;
			((DbLayoutField)layout.Fields[GetFieldName("Key"), true]).ScdFieldType = ScdFieldType.PrimaryKey;
		}

		private void WriteToFile(TextWriter writer, SqlBase sql)
		{
			var script = DbInfo.CreateSqlCodeGenerator(sql).GenerateSql();
			writer.WriteLine(script);
		}


		public void Build(DataModelItemDataDateDimension dim)
		{
			using (Stream stream = CPFileStream.CreateWrite(OutputFile))
			using (var writer = new StreamWriter(stream))
			{
				// Each statement is rendered to SQL by the database's code generator and written
				// on its own line.
				foreach (SqlBase sql in GetTableCreateStatements(dim))
				{
					WriteToFile(writer, sql);
				}
			}
		}

		public IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
		{
			return AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth);
		}

		private IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
		{
			// Existence is checked only when enumeration reaches this point, so a table that does
			// not exist yet gets just the create and the inserts.
			if (includeDrop &&
			    DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
			{
				yield return BuildDropTable();
			}

			yield return BuildCreateTable();

			foreach (SqlInsert insert in AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth))
			{
				yield return insert;
			}
		}

		/// <summary>
		/// Needs no database: writes a header and one delimited row per day with both ends
		/// included, so 1 to 3 March gives three rows, and a range ending before it starts gives
		/// only the header.
		/// </summary>
		public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
		{
			DateTime currentDate = fromDate;

			using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
			using (var writer = new StreamWriter(stream))
			{
				string delimitedHeader = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDate), false);
				writer.WriteLine(delimitedHeader);

				while (currentDate <= toDate)
				{
					var dimension = new DimensionDate(currentDate, fiscalYearStartMonth);

					// Add it to the file when there is no database.
					writer.WriteLine(ObjectToDelimited.GetDelimitedData(dimension));
					currentDate = currentDate.AddDays(1);
				}
			}
		}

		public IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
		{
			var persister = new DbPersister2<DimensionDate>(DbInfo);

			DateTime currentDate = fromDate;

			while (currentDate <= toDate)
			{
				var dimension = new DimensionDate(currentDate, fiscalYearStartMonth);

				SqlInsert insert = persister.BuildInsert(dimension);
				// Points each insert at the table described by TableInfo.
				insert.Table = new SqlTable(TableInfo);

				yield return insert;

				currentDate = currentDate.AddDays(1);
			}
		}
	}
}
