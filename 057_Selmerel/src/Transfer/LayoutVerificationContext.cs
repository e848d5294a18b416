using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;
using System.Data;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Class containing context information for verifying a <see cref="BaseLayout"/>
    /// </summary>
    public class LayoutVerificationContext : VerificationContext
    {
        private NetInterpreter InterpreterWriteCondition;

        internal IDbConnection Connection;

        internal FlowDocumentContext DocumentContext;

        internal BaseLayout Layout;

        /// <summary>
        /// Initializes a new instance of <see cref="LayoutVerificationContext"/>
        /// </summary>
        /// <param name="layout">Layout for which verification context is to be created</param>
        public LayoutVerificationContext(BaseLayout layout)
        {
            Init(layout);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="LayoutVerificationContext"/>
        /// </summary>
        /// <param name="layout">Layout for which verification context is to be created</param>
        /// <param name="context">Verification context to be used for pass over the errors and warnings collected till that time</param>
        public LayoutVerificationContext(BaseLayout layout, VerificationContext context)
        {
            // The error and warning lists are shared with the given context rather than copied, so
            // whatever is added here also shows up in that context.
            Errors = context.Errors;
            Warnings = context.Warnings;
            Init(layout);
        }

        /// <summary>
        /// Gets or sets the item data of the associated flow item
        /// </summary>
        public IFlowItemData ItemData { get; set; }

        /// <summary>
        /// Gets or sets whether this context is a REST connection
        /// </summary>
        public bool IsRestConnection { get; set; }

        /// <summary>
        /// Gets or sets whether this context is running in safe mode
        /// </summary>
        public bool IsSafeMode { get; set; }

        private void Init(BaseLayout layout)
        {
            // With a null layout the context leaves Layout and both interpreters unset.
            if (layout is null)
            {
                return;
            }

            Layout = layout;

            Interpreter = layout?.CreateValidationRulesInterpreter();
            
            InterpreterWriteCondition = new NetInterpreter(false);
            // The write-condition interpreter offers the layout's metadata under both names,
            // "Database" and "Destination".
            InterpreterWriteCondition.Declare("Database", this.Layout.Meta, false);
            InterpreterWriteCondition.Declare("Destination", this.Layout.Meta, false);
        }
    }
}
