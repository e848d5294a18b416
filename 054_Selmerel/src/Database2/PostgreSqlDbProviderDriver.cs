/*
 * Connects the Npgsql client to the provider framework and adds three ways to bulk-load
 * PostgreSQL. A CSV file can be streamed line by line through COPY FROM STDIN. The server can be
 * told to read a file itself with COPY FROM a path. Typed rows can be written from a data reader
 * through a binary importer. Constructors let callers and subclasses swap the type catalogue and
 * the factory. CreateParameter changes the Npgsql type for time-zone, text-search and date-time
 * values.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Database.Drivers;
using Selmerel.Localization;
using Selmerel.Packaging;
using NpgsqlTypes;
using Npgsql;

namespace Selmerel.Database2
{
	[DbProviderAttribute ("PostgreSql", DataProviderType.PostgreSql, "PostgreSQL")]
	public class PostgreSqlDbProviderDriver : DbProviderDriverBase
	{
		/// <summary>
		/// Uses the default PostgreSQL type catalogue; the overload below accepts another one.
		/// </summary>
		public PostgreSqlDbProviderDriver ()
			: this (new PostgreSqlDataTypes())
		{
		}

		public PostgreSqlDbProviderDriver (DbDataTypeList dataTypes)
			: base (dataTypes, NpgsqlFactory.Instance)
		{
		}

		protected PostgreSqlDbProviderDriver (DbDataTypeList list, DbProviderFactory factory)
			: base (list, factory)
		{
		}

		protected override IConnectionStringBuilder CreateConnectionStringBuilderEx ()
		{
			return new PostgreSqlConnectionStringBuilder ();
		}

		protected override IDbProvider CreateProviderImp ()
		{
			return new PostgreSqlDbProvider (this);
		}

		/// <summary>
		/// Streams a CSV file to the server through COPY FROM STDIN; tableName and columns are
		/// placed into the COPY text as given. Each line is sent unchanged, including the first,
		/// which the HEADER option makes the server skip.
		/// </summary>
		public virtual void WriteUsingUsingStdIn (IDbConnection connection, IDbTransaction transaction, int commandTimeout, string filePath,
													string tableName, string columns)
		{
			var command = $"COPY {tableName} ({columns}) FROM STDIN DELIMITER ',' HEADER CSV";
			var connection1 = (Npgsql.NpgsqlConnection)connection;
			try {
				// The import runs over the connection from BeginTextImport, and Npgsql completes
				// the COPY when this writer is disposed.
				using (var textWriter = connection1.BeginTextImport (command)) {
					using (var cmd = (Npgsql.NpgsqlCommand)Provider.CreateCommand (command, connection, transaction)) {
						using (var sr = CPStreamReader.Create (filePath)) {
							string line;

							while ((line = sr.ReadLine ()) != null) {
								textWriter.WriteLine (line);
							}
							cmd.CommandTimeout = commandTimeout;
						}
					}
				}
			} catch (Exception ex) {
				// Any failure, whether reading the file or during the COPY, is rethrown with the
				// command text, timeout and repository flag attached.
				throw new DbProviderException (new DbProviderErrorContext (ex, connection) {
					CommandTimeout = commandTimeout,
					CommandText = command,
					IsRepository = Provider.IsRepositoryConnection (connection)
				});
			}
		}

		/// <summary>
		/// The server process opens the file itself, so the path must be readable from the database
		/// server. Identity columns are left out of the list so the database generates them, and
		/// the file's columns must match the order that remains.
		/// </summary>
		protected void WriteToPostgreSqlDelimited(IDbConnection connection, IDbTransaction transaction, BulkInsertOptions options)
		{
			var columnNames = options.ConfigColumns.Cast<BulkInsertConfigTableColumn>()
				.Where(item => !item.IsIdentity)
				.Select(item => item.name).ToDelimitedString(",");

			try
			{
				// Doubling quotes keeps the path inside its SQL literal: a'b.csv becomes
				// 'a''b.csv'.
				var dataFilePath = options.DataFilePath?.Replace("'", "''");
				var command = $"COPY {options.TableName} ({columnNames}) FROM '{dataFilePath}' DELIMITER ',' HEADER CSV";
				Provider.ExecuteNonQuery(command, connection, transaction);
			}
			catch (CPException ex)
			{
				// Only CPException is wrapped; other exceptions propagate unchanged.
				throw new DbProviderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Writes one row from the reader's current record, with dataTypes[i] giving the type of
		/// column i, so the reader needs at least dataTypes.Length columns.
		/// </summary>
		protected virtual void AddRow(NpgsqlBinaryImporter serializer, IDataReader reader, CoreDbType[] dataTypes)
		{
			serializer.StartRow();
			
			for (var i = 0; i < dataTypes.Length; i++) {
				var fetchedValue = reader[i];

				// Null and DBNull are both written as NULL before the type is checked, so a null
				// value never reaches the conversions below.
				if (fetchedValue == null || fetchedValue is DBNull)
				{
					serializer.WriteNull();
					continue;
				}

				switch (dataTypes[i])
				{
					case CoreDbType.Int16:
						serializer.Write(Convert.ToInt16(fetchedValue), NpgsqlDbType.Smallint);
						break;
					case CoreDbType.Int32:
						serializer.Write(Convert.ToInt32(fetchedValue), NpgsqlDbType.Integer);
						break;
					case CoreDbType.Int64:
						serializer.Write(Convert.ToInt64(fetchedValue), NpgsqlDbType.Bigint);
						break;
					case CoreDbType.Double:
						serializer.Write(Convert.ToDouble(fetchedValue), NpgsqlDbType.Double);
						break;
					case CoreDbType.Float:
						serializer.Write(Convert.ToSingle(fetchedValue), NpgsqlDbType.Real);
						break;
					case CoreDbType.Decimal:
					case CoreDbType.Money:
						serializer.Write(Convert.ToDecimal(fetchedValue), NpgsqlDbType.Numeric);
						break;
					case CoreDbType.Date:
					case CoreDbType.DateTime:
						serializer.Write(Convert.ToDateTime(fetchedValue), NpgsqlDbType.Date);
						break;
					case CoreDbType.TimestampWithoutTimezone:
						serializer.Write(Convert.ToDateTime(fetchedValue), NpgsqlDbType.Timestamp);
						break;
					case CoreDbType.DateOffset:
					case CoreDbType.TimestampWithTimezone:
						serializer.Write(Convert.ToDateTime(fetchedValue), NpgsqlDbType.TimestampTz);
						break;
					case CoreDbType.NVarChar:
						serializer.Write(Convert.ToString(fetchedValue), NpgsqlDbType.Char);
						break;
					case CoreDbType.VarChar:
						serializer.Write(Convert.ToString(fetchedValue), NpgsqlDbType.Varchar);
						break;
					case CoreDbType.Text:
						serializer.Write(Convert.ToString(fetchedValue), NpgsqlDbType.Text);
						break;
					case CoreDbType.Boolean:
						serializer.Write(Convert.ToBoolean(fetchedValue), NpgsqlDbType.Boolean);
						break;
					case CoreDbType.Binary:
						serializer.Write(fetchedValue, NpgsqlDbType.Bit);
						break;
					case CoreDbType.VarBinary:
						serializer.Write(fetchedValue, NpgsqlDbType.Varbit);
						break;
					case CoreDbType.Guid:
						serializer.Write(fetchedValue, NpgsqlDbType.Uuid);
						break;
					// A duration arrives as a date-time and only its time of day is kept, so
					// 1900-01-01 02:30:00 is written as 02:30:00.
					case CoreDbType.Duration:
						serializer.Write(Convert.ToDateTime(fetchedValue).TimeOfDay, NpgsqlDbType.Time);
						break;
					// Any type not listed stops the import with a localized message naming that
					// type.
					default:
						throw new DbProviderException(string.Format(Localizable.Messages.DataTypeP0NotSupportedForBulkInsertByThisProvider.Text, dataTypes[i]));
				}

			}
		}


		public override DbParameter CreateParameter (string parameterName, CoreDbType type)
		{
			var p = (NpgsqlParameter)base.CreateParameter (parameterName, type);

			// Types not listed keep the Npgsql type the base assigned, and DateOffset shares
			// TimestampTz with TimestampWithTimezone.
			p.NpgsqlDbType = type switch {
				CoreDbType.TimestampWithTimezone => NpgsqlDbType.TimestampTz,
				CoreDbType.DateOffset => NpgsqlDbType.TimestampTz,
				CoreDbType.TsVector => NpgsqlDbType.TsVector,
				CoreDbType.DateTime => NpgsqlDbType.Timestamp,
				_ => p.NpgsqlDbType
			};

			return p;
		}
	}
}
