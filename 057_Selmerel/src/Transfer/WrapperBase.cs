/*
 * Base for wrappers that present another processor as a flow processor under the action's name.
 * The wrapped processor's unhandled exceptions are forwarded as this wrapper's own. Initialize,
 * close and terminate run the base step and then reach the wrapped processor, and exceptions from
 * close or terminate are raised as unhandled instead of thrown.
 */
using System;
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    internal abstract class WrapperBase : ProcessorBase
    {
        private readonly IProcessor _Processor;
        
        public WrapperBase(FlowDocumentItemAction action, IProcessor processor)
            : base(action.Name)
        {
            Action = action;
            Processor = processor;
        }
        
        protected FlowDocumentItemAction Action { get; set; }

        public IMetaObject DocumentMeta { get; set; }

        protected IProcessor Processor
        {
            get => _Processor;
            // Subscribing in the init accessor forwards exceptions from construction onward, and
            // the processor must not be null.
            private init
            {
                _Processor = value;
                _Processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Processor.Initialize();
        }

        protected override void OnClose()
        {
            try
            {
                base.OnClose();
                Processor.Close();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected override void OnTerminate()
        {
            try
            {
                base.OnTerminate();
                Processor.Terminate();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

    }
}
