/*
 * Carries out insert, update and delete statements against Dynamics CRM as the CRM-specific steps
 * of NonQueryBase. Single-row work goes through SingleLoad, one service request per record, and
 * bulk delete goes to BulkDelete. Bulk update writes the records to a temporary CSV and writes an
 * XML map of the updated columns. It then runs DynBulkLoader over both files and removes them
 * afterwards. Single inserts store the new record id on the connection's LastInsertId.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql;
using Selmerel.Oql.Ado;
using System;
using System.Data.Common;
using System.Linq;

namespace DynamicsCrm.Ado.Net
{
	public class DynNonQuery : NonQueryBase
	{
		public Guid LastGuid;
		private DynBulkLoader BulkLoad;

		public DynNonQuery(DynConnection connection, DynCommand command)
			: base(connection, command)
		{
		}

        private DynConnection DynConnection => (DynConnection)Connection;
		protected override DataModelContext DataModelContext => DynConnection.DataModelContext;
        public override int Execute()
		{
			// Cleared at the start of every run so the field never carries a value from an earlier
			// execution.
			LastGuid = Guid.Empty;
			return base.Execute();
		}
		protected override int PerformBulkDelete(OqlDelete delete)
		{
			var bulkDelete = new BulkDelete(DynConnection, delete);
			return bulkDelete.Execute();
		}
		protected override int PerformSingleDelete(OqlDelete delete)
		{
			var recordsToDelete = delete.GetRecords(Connection);
			foreach (CDataObject dataObject in recordsToDelete)
			{
				// A new SingleLoad, which resolves the table through the connection, is created
				// for each record.
				var insert = new SingleLoad(DynConnection, delete.Meta.Name);
				insert.Delete(DynConnection, dataObject);
			}
			return 1;
		}

		protected override int PerformSingleUpdate(OqlUpdate update)
		{
			var recordsToUpdate = update.GetRecords(Connection);
			foreach (CDataObject dataObject in recordsToUpdate)
			{
				var insert = new SingleLoad(DynConnection, update.Meta.Name);
				insert.Update(DynConnection, dataObject, update.ElementsUpdated);
			}
			return 1;
		}
		
		protected override int PerformBulkUpdate(OqlUpdate update)
		{
			int recordsCount;
			// The CSV path comes back as the result and the number of records written comes back
			// through recordsCount.
			var filePath = BuildTempCsvFile(update, DynConnection.GetTable(new TableInfo { Name = update.Meta.Name }), out recordsCount);
			// Checked before anything is sent, so a cancelled command throws DynException with
			// only the cancellation message.
			HandleCancellation(true);
			// With no records there is nothing to load, and no config file or loader is created.
			if (recordsCount == 0)
			{
				return 0;
			}

			// The updated element indexes decide which columns the config file lists, so only
			// those columns are loaded.
			PerformBulkUpdate(update, update.ElementsUpdatedIndexes, filePath, recordsCount);

			return recordsCount;
		}
		protected override int PerformSingleInsert(OqlInsert insert)
		{
			var dataObject = insert.BuildObject();
			var load = new SingleLoad(DynConnection, insert.Meta.Name);
			DynConnection.LastInsertId = (Guid)load.Insert(DynConnection, dataObject, insert.ElementsUpdated);
			return 1;
		}
		/// <summary>
		/// Both temp files are removed in the finally block whether the load succeeds or throws.
		/// Any failure is rethrown as DynException with the original message and the original as
		/// inner exception.
		/// </summary>
		private void PerformBulkUpdate(OqlUpdate update, int[] elementsUpdatedIndexes, string filePath, int itemCount) 
        {
            var bulkOptions = BuildBulkOptions(filePath, update, elementsUpdatedIndexes);

            try
            {
                BulkLoad = new DynBulkLoader(DynConnection, bulkOptions, true);
                BulkLoad.Execute(itemCount);
            }
            catch (Exception ex)
            {
                throw new DynException(ex.Message, ex);
            }
            finally
            {
                if (FilePath.FileExists(filePath, null))
                {
                    FilePath.DeleteFile(filePath, null);
                }
                if (FilePath.FileExists(bulkOptions.ConfigFilePath, null))
                {
                    FilePath.DeleteFile(bulkOptions.ConfigFilePath, null);
                }
            }
        }

        /// <summary>
        /// With beforeStart false the message also says the statement may already have reached the
        /// service. The throw happens only when the command is marked cancelled.
        /// </summary>
        private void HandleCancellation(bool beforeStart)
        {
            var message = Messages.CommandWasCancelled.Text;
            if (!beforeStart)
            {
                message +=  Messages.StatementWasAlreadySentToDynamicsCRMServiceAndMayCompleteSuccessfully.Text;
            }

            if (Command.IsCancelled)
            {
                throw new DynException(message);
            }
            BulkLoad?.Cancel();
        }

        private BulkInsertOptions BuildBulkOptions(string filePath, OqlUpdate update, int[] elementsUpdatedIndexes)
        {
            var bulkOptions = new BulkInsertOptions
             {
                 TableName = update.Table.Path.Meta.Name,
                 DataFilePath = filePath,
                 ConfigFilePath = CreateConfigFile(update, elementsUpdatedIndexes)
             };
            return bulkOptions;
        }
        protected string CreateConfigFile(OqlUpdate update, int[] elementsUpdatedIndexes)
        {
            // Each index is a position in the table meta's Elements, and that element's Name
            // becomes one column row of the UTF-8 config. The rows follow the index order, so
            // indexes [2, 0] give element 2's column first, then element 0's.
            var configFilePath = TempFileManager.GetTempFileName("ConfigFile");
            var config = new BulkInsertConfigTable { codepage = BulkInsertConfigCodePage.UTF_8 };
            var meta = ((IDbMetaObject)update.Table.Path.Meta);
            foreach (var column in elementsUpdatedIndexes.Select(index => new BulkInsertConfigTableColumn { name = ((IDbMetaElement)meta.Elements[index]).Name }))
            {
                config.row.Add(column);
            }
            // The caller deletes this file once the bulk load ends.
            XmlConverter.ClassObjectToXml(config, configFilePath);
            return configFilePath;
        }

    }
}
