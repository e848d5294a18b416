/*
 * Adapts a buffered object set processor into the flow's asynchronous set processor. Incoming
 * tasks are converted from mapped records into objects and handed on. The wrapped processor's
 * task-completed and completed events are relayed as this wrapper's events, with results converted
 * back into records. Input ordering and key comparers come from the wrapped processor when it
 * declares them.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class ObjectProcessorWrapperSetProcessor : ObjectProcessorWrapperBase, IAsyncSetProcessor, IRequiresOrderedInput
    {
        public ObjectProcessorWrapperSetProcessor(FlowDocumentItemAction data, IObjectBufferedSetProcessor processor) : base(data, processor)
        {
            // Subscribing in the constructor relays results the wrapped processor raises at any
            // time after construction.
            SetProcessor.TaskCompleted += SetProcessor_TaskCompleted;
            SetProcessor.Completed += SetProcessor_Completed;
        }

        private IObjectBufferedSetProcessor SetProcessor => (IObjectBufferedSetProcessor)Processor;

        public void Process(IDataflowTask task)
        {
            try
            {
                var obj   = Action.InboundToDotNet(task.Mapped);
                SetProcessor.Process(obj);
            }
            catch (Exception ex)
            {
                // Conversion or processing failures are reported through the unhandled-exception
                // event instead of reaching the caller.
                RaiseUnhandledException(ex);
            }
        }

        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            SetProcessor.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        /// <summary>
        /// When the wrapped processor has no ordering requirement, no ordering is requested.
        /// </summary>
        public InputOrderType InputOrder => Processor is IRequiresOrderedInput input
                                                ? ((IRequiresOrderedInput)Processor).InputOrder
                                                : InputOrderType.None;
        public KeyComparer[] GetComparers()
        {
            if (Processor is IRequiresOrderedInput input)
            {
                return ((IRequiresOrderedInput)Processor).GetComparers();
            }

            // An empty array means no key comparison is needed.
            return Array.Empty<KeyComparer>();
        }

        private void SetProcessor_Completed(object sender, EventArgs e)
        {
            RaiseCompleted();
        }

        private void SetProcessor_TaskCompleted(object sender, ObjectProcessorEventArgs e)
        {
            RecordObject output = null;
            // A null result is still relayed, as a null record, so every completed task raises one
            // event.
            if (e.Value != null)
            {
                output = new RecordObject(Action.OutboundToLorlavia(e.Value), null);
            }

            RaiseTaskCompleted(output);
        }
    }
}
