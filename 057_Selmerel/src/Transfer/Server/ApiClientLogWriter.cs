/*
 * Writes queued API log records to the database one row at a time through a single prepared
 * INSERT. The constructor builds the command text and parameter types once from the log item's
 * properties. Write drains the shared queue and, for each item, fills the same parameters by name
 * and executes on a newly opened connection. Both steps take their property list from
 * GetProperties, so the INSERT columns and the values set line up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ApiClientLogWriter : ApiLogWriterBase,IWritesApiClientLogs
    {
        /// <summary>
        /// One command is reused for every item, and each WriteItem overwrites its parameter values
        /// before executing.
        /// </summary>
        private IDbCommand _Command;

        public ApiClientLogWriter(IServerComponentHost host): base(host)
        {
            InitailizeCommand();
        }

        public void Write()
        {
            try
            {
                // Drained items are gone from the queue, so every item of the batch is attempted
                // and the first error is rethrown afterwards.
                var itemList = _Factory.DequeueAllLogs();
                Exception firstError = null;
                foreach (var item in itemList)
                {
                    try
                    {
                        WriteItem(item);
                    }
                    catch (Exception itemException)
                    {
                        // Only the first failure is kept, and later item errors are swallowed so
                        // the loop still reaches every remaining item.
                        firstError ??= itemException;
                    }
                }
                // Capture().Throw() rethrows with the original stack trace, and the outer catch
                // then reports it to the host once before propagating.
                if (firstError != null)
                    ExceptionDispatchInfo.Capture(firstError).Throw();
            }
            catch (Exception exception)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(exception));
                throw;
            }
        }

        private void WriteItem(ApiClientLogItem item)
        {
            // With no command built, the item is skipped, and because it has already been dequeued
            // it is not retried.
            if (_Command == null) return;

            // A connection is opened and disposed for each item and is attached to the command
            // just before execution.
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Create);
             SetParameters(_Command, item);
             _Command.Connection = connection;
             Provider.ExecuteNonQuery(_Command);
        }

        private void SetParameters(IDbCommand command, ApiClientLogItem item)
        {
            var properties = GetProperties();
            properties.ForEach(info => 
                    PopulateDataFromItem(command, info, item));
        }

        private void PopulateDataFromItem(IDbCommand command, PropertyInfo propertyInfo, ApiClientLogItem item)
        {
            var val = propertyInfo.GetValue(item);
            
            // Unboxing to int succeeds only for enums whose underlying type is int; any other
            // underlying type throws here and fails this item.
            if (propertyInfo.PropertyType.IsEnum)
                val = (int)val;

            Provider.SetParameterValue(command, propertyInfo.Name, val);
        }

        private void InitailizeCommand()
        {
            var sqlSet = new SqlInsert("ApiLogs");

            var properties = GetProperties();

            // Each property becomes a column assigned from a parameter of the same name.
            properties.ForEach(x => sqlSet.AddSetWithParam(x.Name));

            var codeGenerator = DbInfo.CreateSqlCodeGenerator(sqlSet);
            var sqlCode = codeGenerator.GenerateSql();
            _Command = Provider.CreateCommand(sqlCode);

            // Parameter types can only be declared once the command exists, so this runs after
            // CreateCommand.
            properties.ForEach(AddParameterType);
        }

        private void AddParameterType(PropertyInfo property)
        {
            var type = property.PropertyType.GetCoreDbType();

            // Enums without a mapped database type are stored as Int32, matching the int
            // conversion in PopulateDataFromItem.
            if (property.PropertyType.IsEnum && type == CoreDbType.Undefined)
                type = CoreDbType.Int32;
            
            var dateTimeAttrib = (PersistableColumnAttribute)property.GetCustomAttributes(
                typeof(PersistableColumnAttribute), true).FirstOrDefault();

            // Properties flagged as date-time columns are forced to DateTime only when the
            // provider treats date-times as timestamps.
            if (dateTimeAttrib is { IsDtTmColumn: true } && Provider.HandleDateTimeAsTimeStamp)
                type = CoreDbType.DateTime;   

            Provider.AddParameterType(_Command, property.Name, type);
        }
        
        private IEnumerable<PropertyInfo> GetProperties()
        {
            // LogId is left out of both the INSERT columns and the parameter values.
            return ApiClientLogItemList.GetPropertiesInfo().Where(p => p.Name != "LogId");
        }
    }
}
