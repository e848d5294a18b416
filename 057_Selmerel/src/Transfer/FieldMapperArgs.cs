/*
 * Carries the state one field-mapping step works on: the source object, the destination record,
 * the layout describing the source, and a lazily built script interpreter that exposes these to
 * expressions. The constructor picks the source layout. The Interpreter getter builds the
 * interpreter once under a lock and declares whatever Source and Destination hold at that moment.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Server;
using System;

namespace Selmerel.Transfer
{
    [Serializable]
    public class FieldMapperArgs : IDataflowTask, ICloneable
    {
        internal ILayout SourceLayout { get; private set; }

        private readonly object _Locker = new object();

        private IRuntimeInterpreter _Interpreter;

        /// <summary>
        /// Takes the layout from the mapper when it is a RecordMapperBase with a non-null
        /// SourceLayout, otherwise from the source record itself; if neither applies, SourceLayout
        /// stays null.
        /// </summary>
        public FieldMapperArgs(IDataObject source, RecordObject destination, ITreeMapper mapper = null)
        {
            Source = source;
            Destination = destination;
            if ((mapper as RecordMapperBase)?.SourceLayout != null)
            {
                SourceLayout = ((RecordMapperBase)mapper).SourceLayout;
            }
            else if (source is RecordObject)
            {
                SourceLayout = ((Record)source).Layout;
            }
        }

        /// <summary>
        /// Copies only Source, Destination and SourceLayout, so the copy starts without an
        /// interpreter and builds its own on first use.
        /// </summary>
        public FieldMapperArgs(FieldMapperArgs args)
        {
            Source = args.Source;
            Destination = args.Destination;
            SourceLayout = args.SourceLayout;
        }

        public object Clone()
        {
            throw new NotSupportedException();
        }

        public ApiRuntimeContext ApiRuntime { get; set; }

        public IDataObject Source { get; set; }

        public DocumentInstance InboundInstance { get; set; }

        public RecordObject Destination { get; set; }

        public DocumentInstance Instance { get; set; }

        public RecordObject Mapped { get; set; }

        public int MapGroupIndex { get; set; }

        public IRuntimeInterpreter Interpreter
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the interpreter exists,
                // and the inner test stops a thread that waited on the lock from building a second
                // one.
                if (_Interpreter == null)
                {
                    lock (_Locker)
                    {
                        if (_Interpreter != null)
                        {
                            return _Interpreter;
                        }

                        IRuntimeInterpreter interpreter = new NetInterpreter(false);
                        interpreter.Declare("Destination", Destination, true);
                        interpreter.Declare("Source", Source, true);
                        // Record info is declared only when a source layout is known.
                        if (SourceLayout != null)
                        {
                            interpreter.Declare(ContextMetaObjects.RecordInfo.Name,
                                ContextObjectBuilder.BuildRecordInfo(SourceLayout, Source), false);
                        }

                        _Interpreter = interpreter;
                    }
                }

                return _Interpreter;
            }
        }

        public IDataObject Processed { get; set; }
    }
}
