/*
 * Reads records of an XmlLayout from a file. Open builds an XmlDataReader over the base reader's
 * Stream using the layout's schema, top meta and source path. Each ReadRecord then turns the next
 * source object into a Record, or returns null at end. Setting CurrentRootObject instead flattens
 * an already built tree into a queue of source objects by walking the layout's meta path. Closing
 * closes the data reader first and then the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{

    /// <summary>
    /// Reads records from a file via a given layout
    /// </summary>
    internal class XmlRecordReader : FileReaderBase
    {
        #region Fields

        private XmlDataObject _CurrentRootObject;
        private XmlDataReader _DataReader;
        private readonly Queue<XmlDataObject> _Objects = new Queue<XmlDataObject>();

        private NetInterpreter _Interpreter;

        protected bool IsJson;

        #endregion

        #region Constructors

        /// <summary>
        /// Takes the file path from the layout's resolved reader options.
        /// </summary>
        public XmlRecordReader(XmlLayout layout, IFlowRuntimeContext context = null) : base(layout, layout.ReaderOptions.FilePathResolved.UncPath, context)
        {
            Context = context;
            IsJson = layout.IsJson;
        }
        public XmlRecordReader(XmlLayout layout, string filePath, IFlowRuntimeContext context) : base(layout, filePath, context)
        {
            Context = context;
            IsJson = layout.IsJson;
            // Parameters in the path are resolved through the context when one is given.
            FilePath = context?.ResolveParameters(filePath) ?? filePath;
        }
        #endregion

        #region Properties
        private XmlLayout XmlLayout => Layout as XmlLayout;

        /// <summary>
        /// Setting this clears the queue and, for a non-null root, refills it with every object
        /// found at the end of the source path.
        /// </summary>
        public XmlDataObject CurrentRootObject
        {
            get => _CurrentRootObject;
            set
            {
                _CurrentRootObject = value;
                _Objects.Clear();
                if (_CurrentRootObject != null)
                    AddSourceObjectsToQueue(CurrentRootObject, 0);
            }
        }

        #endregion

        #region Public Methods
        public override void Open()
        {
            base.Open();

            _DataReader = CreateDataReader();

            // Must be set before _DataReader.Open, because Open creates the XmlReader and its
            // schema settings from the validation type at that moment.
            _DataReader.ValidationType = XmlLayout.ReaderOptions.ValidationType;

            _DataReader.Open();

            _Interpreter = new NetInterpreter();
            _Interpreter.Declare("Source", XmlLayout.Meta);

            AddTraceEntry();

            _IsOpen = true;
        }

        private void AddTraceEntry()
        {
            if (Context != null)
            {
                Context.AddTrace(string.Format(Localizable.Messages.SourceP0.Text, Core.FilePath.ToClientTrace(Context?.Host, FilePath)), TraceSeverity.Detail);
            }
        }

        /// <summary>
        /// Overridable so that a subclass can supply a data reader that works without a stream.
        /// </summary>
        protected virtual XmlDataReader CreateDataReader()
        {
            return new XmlDataReader(Stream, XmlLayout.XmlSchema, XmlLayout.TopMeta, XmlLayout.SourcePath, IsJson)
            {
                Context = Context,
            };
        }

        /// <summary>
        /// XmlDataReader never closes the stream itself, so the stream is closed here after the
        /// data reader.
        /// </summary>
        protected override void OnClose()
        {
            _DataReader?.Close();
            Stream?.Close();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Walks the node list of the layout meta path from startIndex. At the last node, an object
        /// with a matching meta name is queued. Otherwise the next node's member type picks either
        /// every object in the child collection at its index or the single referenced object, which
        /// is skipped when null. For a path A/B/C from root A, each B is visited and each C under
        /// it is queued.
        /// </summary>
        private void AddSourceObjectsToQueue(XmlDataObject obj, int startIndex)
        {
            var sourcePath = new ObjectPath(XmlLayout.Meta.Name);
            if (startIndex + 1 == sourcePath.Nodes.Count && sourcePath.Nodes[startIndex].Meta.Name == obj.XmlMeta.Name)
            {
                _Objects.Enqueue(obj);
                return;
            }
            if (sourcePath.Nodes[startIndex + 1].MemberType == MemberType.Child)
            {
                var objects = obj.Children[sourcePath.Nodes[startIndex + 1].Index];
                foreach (XmlDataObject xmlObject in objects)
                {
                    AddSourceObjectsToQueue(xmlObject, startIndex + 1);
                }
            }
            else if (sourcePath.Nodes[startIndex + 1].MemberType == MemberType.Referenced)
            {
                var referenced = (XmlDataObject)obj.Referenced[sourcePath.Nodes[startIndex + 1].Index];
                if (referenced != null)
                    AddSourceObjectsToQueue(referenced, startIndex + 1);
            }
        }

        /// <summary>
        /// Each tree comes from ReadNextRecord and runs from the top object down to one source
        /// object; XmlException is rethrown as TransferException.
        /// </summary>
        protected override RecordObject ReadRecord()
        {
            try
            {
                var obj = _DataReader.ReadNextRecord();

                return obj == null ? null : new Record(XmlLayout, obj);
            }
            catch (XmlException ex)
            {
                throw new TransferException(ex);
            }
        }

        private XmlDataObject GetNextReaderObject()
        {
            return _DataReader.ReadNextRecord();

        }

        #endregion
    }

}
