/*
 * Adapts a database reader into an AI data source. Initialize opens a connection and prepares the
 * reader, Start opens the reader, Close closes the reader and then the connection, and Dispose
 * releases both. Initialize and Start must run before GetNextItem.
 */
using System.Data;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using Polly;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using Newtonsoft.Json;
using Betalgo.Ranul.OpenAI;
using System.Buffers.Text;
using Microsoft.Extensions.Logging.Abstractions;
using Python.Runtime;



namespace Selmerel.Transfer.AiAgent
{
    internal class AiSourceDbReader : Processor, IAiDataSourceReader
    {
        private DbReader _reader;
        private IDbConnection _connection;
        private readonly DatabaseInfo _databaseInfo;
        private readonly DbLayout _dbLayout;

        public AiSourceDbReader(DbLayout layout, DatabaseInfo databaseInfo)
        {
            _dbLayout = layout;
            _databaseInfo = databaseInfo;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The connection is opened before the reader is created, because the reader is built
            // on that connection.
            _connection = _databaseInfo.CreateAndOpenConnection();
            _reader = new DbReader(_dbLayout, _connection);
            _reader.Initialize();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _reader.Open();
        }

        protected override void OnClose()
        {
            base.OnClose();
            // The reader is closed before the connection it reads from.
            _reader?.Close();
            _connection?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader?.Dispose();
                _connection?.Dispose();
            }

            base.Dispose(disposing);
        }

        public CDataObject GetNextItem()
        {
            // Returns one row per call, exactly as DbReader.Read returns it; it throws if called
            // before Initialize.
            return _reader.Read();
        }
    }
}
