/*
 * Implements the OData command: executing it hands the command text and connection to a new
 * ODataDataReader, while parameters and exceptions come from OData-specific types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    public class ODataCommand : BaseCommand
    {
        private readonly ODataParameterCollection _ParameterCollection = new ODataParameterCollection();
        
        public int ArrayBindCount { get; set; }
        
        public IReadOnlyCollection<ODataRowStatus> ArrayBindStatus { get; } = Array.Empty<ODataRowStatus>();

        /// <summary>
        /// The cast fails if Connection is not an ODataConnection; this property is read only when
        /// a reader is created.
        /// </summary>
        private ODataConnection ODataConnection => (ODataConnection) Connection;
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbParameterCollection DbParameterCollection => _ParameterCollection;

        public override void Prepare()
        {
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The CommandBehavior flags are not read, and the reader gets a back reference to this
            // command.
            return new ODataDataReader(ODataConnection, CommandText) {Command = this};
        }

        protected override DbException CreateException(string message, Exception inner=null)
        {
            // Chooses the exception constructor by whether an inner exception was given.
            if(inner != null)
                return new ODataProviderException(message, inner);
            
            return new ODataProviderException(message);
        }

        protected override DbParameter CreateDbParameter()
        {
            return new ODataParameter();
        }
    }
}
