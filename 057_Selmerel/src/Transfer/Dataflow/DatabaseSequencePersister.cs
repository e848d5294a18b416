/*
 * Maps PersistedSequence objects to rows of the LorlaviaSequence table through the ObjectPersister
 * base, reading and writing the CurrentValue column as well. It also checks for that table and
 * creates it, and wraps database errors in TransferException. DbInfo must be set before any call
 * that opens a connection or asks for a provider.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;
using System.Collections.Generic;
using System.Data;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Loads and saves sequence rows in the shared LorlaviaSequence table.
    /// </summary>
    public class DatabaseSequencePersister : ObjectPersister<PersistedSequence>
    {
        public DatabaseSequencePersister() : base("LorlaviaSequence", "LorlaviaSequence")
        {
        }

        public bool DoesPeristedSequenceTableExist()
        {
            // A throwaway sequence bound to the same DbInfo supplies the table layout, including
            // the default-schema fallback and the CurrentValue column.
            var table = new PersistedSequence { DbInfo = DbInfo };
            var structure = table.GetTableStructure();

            structure.ChangeProvider(table.DbInfo.GetProvider());

            try
            {
                var provider = DbInfo.GetProvider();
                return provider.DoesTableExist(DbInfo, structure);
            }
            catch (DbProviderException err)
            {
                // Provider failures during the check are reported as a failure to connect, naming
                // the database.
                throw new TransferException(string.Format(Localizable.Messages.UnableToConnectToDatabase_P0.Text, DbInfo.Database), err);
            }
        }
        
        protected override PersistedSequence CreateObject(CPTopObject cpo)
        {
            return new PersistedSequence();
        }

        public PersistedSequenceList GetList()
        {
            try
            {
                // The column list names CurrentValue, and PersistedSequenceList converts the
                // result row by row into PersistedSequence objects.
                var columns = new List<string> { PersistedSequence._CurrentValueColumnName };
                return new PersistedSequenceList(GetList(columns,null, 0));
            }
            catch (Exception err)
            {
                // Any failure, not only a provider error, surfaces as TransferException carrying
                // the original message.
                throw new TransferException(string.Format(Localizable.Messages.ErrorRetreivingSequenceListP0.Text, err.Message), err);
            }
        }
        
        protected  override void FillObjectElements(CPTopObject cpo, PersistedSequence obj, IDbConnection connection)
        {
            base.FillObjectElements(cpo, obj, connection);
            // The direct cast needs the column value to arrive as a boxed long. The list path
            // converts it with Convert.ToInt64 instead.
            obj.CurrentValue = (long)cpo.GetValue(PersistedSequence._CurrentValueColumnName);
        }
        
        protected override void FillCPObjectElements(CPTopObject cpo, PersistedSequence obj, IDbConnection connection)
        {
            base.FillCPObjectElements(cpo, obj, connection);
            cpo.SetValue(PersistedSequence._CurrentValueColumnName, obj.CurrentValue);
            // Every saved row gets an empty XmlData and IsActive set to true, whatever the object
            // held.
            cpo.SetValue("XmlData", "");
            cpo.SetValue("IsActive", true);
        }

        protected override IDbConnection OpenConnection()
        {
            if (DbInfo == null)
            {
                throw new ArgumentNullException("DbInfo", "Property 'DBInfo' was not set before calling OpenConnection.  Make sure 'DBInfo' is set before calling this method.");
            }
            return DbInfo.CreateAndOpenConnection();
        }

        public void CreatePeristedSequenceTable()
        {
            var sequ = new PersistedSequence { DbInfo = this.DbInfo };
            sequ.CreateTableIfDoesNotExist();
        }
    }
}
