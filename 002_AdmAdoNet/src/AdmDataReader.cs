/*
 * Reads query results from the data-model server in chunks. Init runs the query text as a
 * VirtualQuery, keeps the returned reader handle, loads the result metadata and builds the column
 * list from it. Read draws records from a local buffer that FetchNext refills up to 2000 at a
 * time, decodes each record and attaches the shared metadata. Cancelling the owning command or
 * disposing the reader calls Dispose on the server for that handle.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Adm.Ado.Net
{
    [DebuggerDisplay("{GetType().Name} {SqlQueryText}")]
    public class AdmDataReader : BaseDataReader, IRecordReader
    {
        /// <summary>
        /// Represents a server where this datareader needs to succeed.
        /// </summary>
        private readonly IAdmServerProxy Server;
        /// <summary>
        /// Handle for the server reader returned by ExecuteReader. Every FetchNext and Dispose call
        /// identifies the reader by this handle.
        /// </summary>
        private Guid Reader;

        private AdmCommand _command;
        private int IndexInBuffer;
        private AdmServerDataObject[] Buffer;
        private const int BufferSize = 2000;
        /// <summary>
        /// Starts true so that the first Read fetches a chunk.
        /// </summary>
        private bool MoreRecordsOnServer = true;

        /// <summary>
        /// Init gets the proxy from its connection argument, not from this field.
        /// </summary>
        public AdmDataReader(string queryText, AdmConnection connection) : base(connection, queryText)
        {
            Server = connection.Server;
        }

        private AdmServerConnection ServerConnection => ((AdmConnection)Connection).ServerConnection;

        internal AdmCommand Command
        {
            get => _command;
            set
            {
                _command = value;
                if (value != null)
                {
                    _command.Cancelled += Command_Cancelled;
                }
            }
        }

        private void Command_Cancelled(object sender, EventArgs e)
        {
            // Releases the server reader as soon as the command is cancelled, without waiting for
            // Dispose.
            Server.Dispose(Reader);
        }

        protected override void Init(BaseConnection connection, string queryText)
        {
            var conn = (AdmConnection)connection;
           
            Reader = conn.Server.ExecuteReader(new VirtualQuery(connection.Database, queryText, conn.IsTree));

            var meta = conn.Server.GetReaderMetadata(Reader);

            Meta = meta.GetMeta();

            var metaElements = Meta.Elements.Cast<IMetaElement>().ToArray();

            BuildColumnList(metaElements);

            // Seeds the base Values with a single empty slot. After this, the getter below returns
            // the current record's values instead.
            Values = new object[1][];
            _CurrentRecord = 0;
        }

        protected override object GetVariableValue(string name)
        {
            throw new NotSupportedException();
        }

        public IMetaObject Meta { get; private set; }

        public IDataObject CurrentRecord { get; private set; }

        public override bool Read()
        {
            // This check comes before the end-of-data check, so a cancelled command throws even
            // after every record has been read.
            if (Command != null && Command.IsCancelled)
            {
                throw new AdmException(Messages.CommandWasCancelled.Text);
            }

            if (Eof) return false;

            // The buffer is refilled when there is none yet or every record in it has been
            // consumed. If the last chunk came back short, reading ends without another fetch.
            if (Buffer == null || Buffer.Length == IndexInBuffer)
            {
                if (!MoreRecordsOnServer)
                {
                    Eof = true;
                    return false;
                }

                ReadNextChunk(BufferSize);
            }

            // A fetch can return nothing when the previous chunk held exactly 2000 records. For
            // 4000 records: 2000, then 2000, then an empty fetch ends the read here. For 4500
            // records: 2000, 2000, then 500, which marks the server as exhausted.
            if (Buffer.Length == 0)
            {
                Eof = true;
                return false;
            }

            // Each buffered record is decoded only when it is read, and it receives the reader's
            // metadata.
            CurrentRecord = CDataObject.Read(Buffer[IndexInBuffer++].Data);
            CurrentRecord.Meta = Meta;
            return true;
        }

        private void ReadNextChunk(int chunkCount)
        {
            // Always asks for BufferSize records. A chunk shorter than that means the server has
            // no more.
            Buffer = Server.FetchNext(Reader, BufferSize);
            MoreRecordsOnServer = Buffer.Length >= BufferSize;
            IndexInBuffer = 0;
        }

        protected override IReadOnlyCollection<object> Values
        {
            // Null until the first successful Read sets CurrentRecord.
            get => CurrentRecord?.GetValues();

            set => base.Values = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The server reader is released only on explicit disposal, not from a finalizer.
                Server.Dispose(Reader);
            }

            base.Dispose(disposing);
        }
    }
}
