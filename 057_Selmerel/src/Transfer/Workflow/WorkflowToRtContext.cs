/*
 * Pairs a runtime context data object, exposed as RestContext, with a variable context data
 * object; the constructor sets both once.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowToRtContext
    {
        public WorkflowToRtContext(IDataObject rtContext,IDataObject variableContext)
        {
            RestContext = rtContext;
            VariableContext = variableContext;
        }
        public IDataObject RestContext { get; }

        public IDataObject VariableContext { get; }
    }
}
