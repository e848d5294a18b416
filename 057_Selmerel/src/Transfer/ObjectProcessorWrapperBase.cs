/*
 * Adapts a processor that works on plain objects to the record-based single-processor contract.
 * The inbound record is picked out of the mapped record by the action's inbound name, converted to
 * a .NET value, processed, and converted back into a RecordObject.
 */
using System;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class ObjectProcessorWrapperBase : WrapperBase
    {
        public ObjectProcessorWrapperBase(FlowDocumentItemAction data, IProcessor processor) : base(data, processor)
        {
        }
    }

    internal class ObjectProcessorWrapperSingleProcessor : ObjectProcessorWrapperBase, ISingleProcessor
    {
        private int _InputReferencedIndex = -1;

        public ObjectProcessorWrapperSingleProcessor(FlowDocumentItemAction data, IObjectSingleProcessor processor) : base(data, processor)
        {
        }

        private IObjectSingleProcessor SingleProcessor => (IObjectSingleProcessor)Processor;

        public object Process(RecordObject mapped)
        {
            try
            {
                if(_InputReferencedIndex == -1)
                {
                    // The referenced index is looked up on the first call only and then cached, so
                    // later records must share the same meta layout.
                    _InputReferencedIndex = mapped.Meta.GetReferencedIndex(Action.InboundName);
                }
                var input = mapped.GetReferenced(_InputReferencedIndex);
                var dotNetInput = Action.InboundToDotNet(input);
                var processed = SingleProcessor.Process(dotNetInput);
                if(processed != null)
                {
                    var recordObject = (RecordObject)Action.OutboundToLorlavia(processed);
                    return recordObject;
                }
            }
            catch(Exception ex)
            {
                // Errors are reported through the unhandled-exception event instead of being
                // thrown. The method then returns null, just as it does for a null result.
                RaiseUnhandledException(ex);
            }
            return null;
        }
    }
}
