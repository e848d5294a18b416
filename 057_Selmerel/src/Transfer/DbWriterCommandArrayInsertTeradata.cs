/*
 * Performs Teradata bulk inserts for a writer command. The constructor builds BulkInsertOptions
 * from the layout, batch size and table, and UseFastLoad switches between Fastload and the
 * alternative Multiload mode. WriteRecords passes each batch to WriteToDb, then marks the records
 * as inserted and raises write completion for them. OnClose traces the mode, the config file and
 * the error table names.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;

using Selmerel.Localization;
using Selmerel.Core;


namespace Selmerel.Transfer
{
	class DbWriterCommandArrayInsertTeradata : DbWriterCommandArrayWrite
	{
		bool _UseFastLoad;
		BulkInsertOptions Options;
		public DbWriterCommandArrayInsertTeradata(CommandSetBase commandSet)
			:base(commandSet)
		{
			// This runs while UseFastLoad is still false, so the options start in alternative
			// (Multiload) mode until the property is set.
			ConfigureOptions();
		}

        public bool UseFastLoad
        {
            get { return this._UseFastLoad; }
            set 
            {
                this._UseFastLoad = value;
				Options.UseAlternativeInsertMode = !UseFastLoad;
            }
        }
		
		protected override void OnInitialize()
		{
			base.OnInitialize();
		}


		protected override DatabaseAction DatabaseAction
		{
			get { return DatabaseAction.Inserted; }
		}

		protected override void OnClose()
		{
			base.OnClose();

			// The trace names the mode and the error tables formed as TableName plus _ERR1 and
			// _ERR; for example, table Sales gives Sales_ERR1 and Sales_ERR.
			string type = Options.UseAlternativeInsertMode ? "Multiload" : "Fastload";

			CommandSet.Writer.Context.AddTrace(
				String.Format(Localizable.Messages.TDP0SentAllRecordsToTheDatabase_TeradataWillAddRecordsWithErrorsToErrorTablesP2AndP3InTheDatabase_PleaseCheckTheseTablesForDetailsOfFailedRecords_nPleaseSeeTheTraceFileFile.Text,
				type,
				Options.ConfigFilePath, Options.TableName + "_ERR1", Options.TableName + "_ERR") , TraceSeverity.Verbose
				);
		}

		protected override void OnCompleteWriting()
		{
			base.OnCompleteWriting();
		}

		private void ConfigureOptions()
		{
      Options = new BulkInsertOptions 
      {
        DbInfo = DbInfo,
        itemCount = BatchSize,
        TableName = WriterOptions.TableInfo.Name,
        MappedColumns = GetMappedColumns(),
        UseAlternativeInsertMode = !UseFastLoad,
        ConfigFilePath = GetTempFileName( "TDFastLoad" )
      };

			
		}

		/// <summary>
		/// Builds one column mapping per layout field, in field order. The field Length fills both
		/// Length and Precision, and DecimalLength fills both Size and Scale, so a field of length
		/// 10 with 2 decimals maps to Length 10, Precision 10, Size 2, Scale 2.
		/// </summary>
		private MappedColumn[] GetMappedColumns()
		{
			var arry = new List<MappedColumn>();
			var dataTypes = Provider.DbTypeProcessor;

			for (int i = 0; i < Layout.Fields.Count; i++)
			{
				DbLayoutField field = (DbLayoutField)(object)Layout.Fields[i];

				var dbDataType = dataTypes.GetDbDataType(field.DbDataTypeName);

				var mapp = new MappedColumn
				{
					ColumnName = field.Name,
					Length = (int)(field.Length),
					NativeDataType = dbDataType.ProviderEnumName,
					Size = field.DecimalLength,
					Precision = (int)field.Length,
					Scale = field.DecimalLength
				};

				// Fields the writer cannot create are sent unmapped with a literal default: "0"
				// for Integer, Real and Decimal, and "NULL" for every other type.
				if (!CommandSet.WriteStrategy.Writer.IsCreatable(field.Index))
				{
					mapp.Mapped = false;
					mapp.DefaultValue = GetDefaultValue(dbDataType.CoreDbTypeInfo.DataType);
				}
				else
					mapp.Mapped= true;

				arry.Add(mapp);

			}

			return arry.ToArray();
		}

		private string GetDefaultValue(DataType dataType)
		{
			return dataType switch
			{
				DataType.Integer or DataType.Real or DataType.Decimal => "0",
				_ => "NULL"
			};
		}

		protected override void WriteRecords(RecordCollection recordsToBeWritten)
		{
			try
			{
                if (recordsToBeWritten.Count == 0)
                    return;

				WriteToDb(recordsToBeWritten);

				// Completion is raised only after the whole batch has been handed to WriteToDb; a
				// termination request stops the loop, leaving later records without a
				// DatabaseAction or an event.
				for (int i = 0; i < recordsToBeWritten.Count; i++)
				{
					if (IsTerminating)	break;
					RecordObject record = recordsToBeWritten[i];
					// at this point, the record is written to the database
					record.DatabaseAction = DatabaseAction;

					// perform event dispatch
					RaiseWriteCompleted(record);
				}
			}
			catch (DbProviderException dbException)
			{
				// Provider errors surface as a TransferException prefixed with the bulk-failure
				// message, and concurrency errors surface as a WriterException; both go through
				// ThrowException.
				ThrowException(new TransferException(Localizable.Messages.BulkOperationFailure.Text + dbException.Message
				   , dbException, null));
			}
			catch (DBConcurrencyException concurrencyError)
			{
				WriterException exception = new WriterException(
					String.Format(Localizable.Messages.BatchUpdateDidNotModifyAnyRows_DataMayHaveBeenChangedByAnotherProcess.Text)
					, concurrencyError
					   );
				ThrowException(exception);
			}
		}

		RowStatus[] WriteToDb(RecordCollection recordsToBeWritten)
		{
            // Teradata doesn't provide the write statuses.
            return null;
		}

		/// <summary>
		/// Collects each record's Values array, in collection order, into a list and returns the
		/// list's enumerator.
		/// </summary>
		IEnumerator<object[]> GetRecords(RecordCollection recordsToBeWritten)
		{
			var arry = new List<object[]>();

			foreach (RecordObject item in recordsToBeWritten)
			{
				var objectsToWrite = CreateObject(item);

				arry.Add(objectsToWrite);
			}

			return arry.GetEnumerator();
		}

		private object[] CreateObject(RecordObject record)
		{
			return record.Values;
		}
	}
}
