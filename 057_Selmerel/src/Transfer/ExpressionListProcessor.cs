/*
 * Runs a layout's field expressions on records as a dataflow step. All work is delegated to one
 * LayoutExpressionProcessor built from the map's layout and the functions listed for this
 * processor. Records come in through the task and record Process overloads, and detached calls
 * through Process(name, args). Initialize must run before processing, and Terminate closes the
 * processor.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// ExpressionListProcessor
    /// </summary>
    internal class ExpressionListProcessor : SingleProcessorBase, IAsyncSetProcessor, IDetachedProcessor
    {
        #region Fields
        
        /// <summary>
        /// Processor
        /// </summary>
        protected readonly LayoutExpressionProcessor Processor;

        #endregion

        #region Constructors

        /// <summary>
        /// ExpressionListProcessor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="map"></param>
        public ExpressionListProcessor(DataflowRuntimeContext context, DataflowItemDataExpressionListBase map) : base(map.Name)
        {
            Context = context;
            Processor = new LayoutExpressionProcessor(context, map.Layout, FunctionList.GetFunctions(this).ToArray(), null);
            // Errors from the expression processor are re-raised as this processor's unhandled
            // exceptions.
            Processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="task"></param>
        public void Process(IDataflowTask task)
        {
            // The task's Mapped record is processed, and the returned value is discarded.
            this.Process(task.Mapped);
        }

        /// <summary>
        /// EndOfInput
        /// </summary>
        /// <param name="completedPrecedingActions"></param>
        /// <param name="endOfInputComplete"></param>
        public void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public object Process(string name, object[] args)
        {
            return Processor.Process(name, args);
        }

        /// <summary>
        /// OnInitialize
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The base initializes first, then the expression processor.
            Processor.Initialize();
        }

        /// <summary>
        /// OnTerminate
        /// </summary>
        protected override void OnTerminate()
        {
            // Teardown runs in reverse order: the expression processor closes before the base
            // terminates.
            Processor.Close();
            base.OnTerminate();
        }

        /// <summary>
        /// Process
        /// </summary>
        /// <param name="mapped"></param>
        /// <returns></returns>
        public override object Process(RecordObject mapped)
        {
            return Processor.Process(mapped);
        }

        #endregion
    }
}
