/*
 * Supplies layout records from a JSON file. Open must be called first: it opens the base stream
 * and wraps it in a JsonSourceReader that starts at position 0. It also declares the layout's meta
 * as the interpreter variable "Source" and, when a context is present, adds a trace entry with the
 * source path. Each ReadRecord call wraps the next parsed object in a Record for the JSON layout
 * and returns null once the file is exhausted.
 */
using System;
using System.IO;
using System.Numerics;

using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.RulesEngine;
using System.Xml;

namespace Selmerel.Transfer
{
    internal class JsonRecordReader : FileReaderBase
    {
        private JsonSourceReader _DataReader;
        private NetInterpreter _Interpreter;

        private JsonLayout JsonLayout => Layout as JsonLayout;

        public JsonRecordReader(JsonLayout layout, IFlowRuntimeContext context = null)
            : base(layout, layout.ReaderOptions.FilePathResolved.UncPath, context)
        {
            Context = context;
        }

        public JsonRecordReader(JsonLayout layout, string filePath, IFlowRuntimeContext context)
            : base(layout, filePath, context)
        {
            Context = context;
            // Parameters in the path are resolved through the context; without a context the path
            // is used as given.
            FilePath = context?.ResolveParameters(filePath) ?? filePath;
        }

        public override void Open()
        {
            base.Open();

            _DataReader = CreateDataReader();
            _DataReader.Open();

            _Interpreter = new NetInterpreter(false);
            _Interpreter.Declare("Source", JsonLayout.Meta, true);
            AddTraceEntry();

            _IsOpen = true;
        }

        protected virtual JsonSourceReader CreateDataReader()
        {
            return new JsonSourceReader(Stream, JsonLayout.Meta) { Context = Context };
        }

        private void AddTraceEntry()
        {
            if (Context != null)
            {
                var filepath = FilePath.Replace(" ", "%20");
                Context.AddTrace(string.Format(Localization.Localizable.Messages.SourceP0.Text, Core.FilePath.ToClientTrace(Context?.Host, FilePath)));
            }
        }

        protected override void OnClose()
        {
            // The source reader leaves the stream open, so the stream is closed here after it.
            _DataReader?.Close();
            Stream?.Close();
        }

        protected override RecordObject ReadRecord()
        {
            try
            {
                var obj = _DataReader.ReadNextRecord();
                return obj == null ? null : new Record(JsonLayout, obj);
            }
            catch (XmlException e)
            {
                throw new TransferException(e);
            }
        }
    }
}
