/*
 * Loads batches into an Access table by writing them to a quoted CSV file with a header row, then
 * running INSERT INTO ... SELECT, which reads that file through the Text source named in the FROM
 * clause. BulkLoadDataContainerMsAccess sets the file's header, quoting and date format.
 * SendDataToDatabase strips the UTF-8 byte order mark from the file, executes the statement from
 * Build on the given connection and Transaction, and traces the affected row count.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
	internal class TableWriterMsAccess : TableWriterWithBulkDataContainer
	{
		public TableWriterMsAccess(TableWriterContext context) : base(context)
		{
		}

		protected override IBulkLoadDataContainer CreateContainer()
		{
			return new BulkLoadDataContainerMsAccess(WriterContext);
		}

		protected override void SendDataToDatabase(IBulkLoadDataContainer container, IDbConnection connection)
		{
			var csvDataContainer = (BulkLoadDataContainerDelimitedFile)container;
			var sql = Build(csvDataContainer.FilePath);
			try
			{
				// This runs before the command so that the first header name is read without the
				// mark's bytes in front of it.
				RemoveBOMMarker(csvDataContainer.FilePath);
				using (var cmd = Provider.CreateCommand(sql))
				{
					cmd.Connection = connection;
					cmd.Transaction = Transaction;
					var recordsAffected = Provider.ExecuteNonQuery(cmd);

					TraceWriter.WriteRecordTrace(
						TraceEvent.BatchInserted,
						DbLayout.Name,
						Messages.BatchInsertExecuted_CountP0_SQLP1.Text,
						recordsAffected,
						sql);
				}
			}
			catch (Exception e)
			{
				throw new DbProviderException(string.Format(Messages.ErrorExecutingBulkInsert_P0.Text, e.Message), e);
			}
		}

		public string Build(string filePath)
		{
			// One column list serves both the INSERT and the SELECT, so target and source columns
			// pair up by position. Because of HDR=YES, the SELECT names refer to the CSV's header
			// row.
			var columns = DbLayout.DbFields.Where(item => WriterContext.WriteableFieldIndexes.ContainsKey(item.Index))
				.Select(item => Provider.BuildColumnName(item.ColumnName))
				.ToDelimitedString(",");

			// The file's directory is given as the DATABASE and its base name plus .csv as the
			// table. For example, file batch1 in folder C:\tmp is read as [batch1.csv].
			var selectClause = $"SELECT {columns} FROM [Text;FMT=Delimited;HDR=YES;DATABASE={FilePath.GetDirectoryName(filePath, true)}].[{FilePath.GetFileNameWithoutExtension(filePath)}.csv]";
			var sb = new StringBuilder($"INSERT INTO {WriterContext.TableName} ( {columns} )");

			sb.Append(selectClause);
			return sb.ToString();
		}

		/// <summary>
		/// Removes the UTF-8 byte order mark from the start of the file.
		/// </summary>
		private void RemoveBOMMarker(string filePath)
		{
			var allBytes = FilePath.ReadAllBytes(filePath);
			var preamble = Encoding.UTF8.GetPreamble();
			if (allBytes.Length >= preamble.Length &&
				preamble.SequenceEqual(allBytes.Take(preamble.Length)))
			{
				allBytes = allBytes.Skip(preamble.Length).ToArray();
			}
			FilePath.WriteAllBytes(filePath, allBytes);
		}
	}


	internal class BulkLoadDataContainerMsAccess : BulkLoadDataContainerDelimitedFile
	{
		public override string FileExtension => FileType.Csv.ToString();

		public BulkLoadDataContainerMsAccess(TableWriterContext writerContext) : base(writerContext)
		{
			WriteHeaders = true;
		}

		protected override DefaultFormats GetDefaultFormats()
		{
			return new DefaultFormats
			{
				DateTimeFormat = "yyyy-MM-dd HH:mm:ss"
			};
		}

		protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
		{
			// The base options are applied first so the settings below override them.
			base.SetDelimitedWriterOptions(layout);
			DelimitedWriterOptions options = layout.WriterOptions;
			options.AlwaysWriteQuoteChar = true;
			options.FieldEscapeType = DelimitedFieldEscapeType.SurroundWithQualifier;
			// Every value is quoted, and embedded quotes are escaped by doubling them.
			options.QuoteEscape = '"';
		}
	}
}
