/*
 * Prepares rule interpreters from a flow context and resolves paths and database info through it.
 * The NetInterpreter overload can add document functions, then adds parameter variables and the
 * function invoker, and then declares the REST request's context record under its meta name. The
 * RuntimeInterpreter overload does the same but adds no functions. Path and database lookups
 * delegate to the host and the shared connection manager.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    public static class FlowContextExtensionMethods
    {
        public static void SetContext(this IFlowContext context, NetInterpreter interpreter, bool includeVariables = true)
        {
            if (interpreter == null)
                return;

            // A null context adds an empty function list.
            interpreter.AddFunctionList(context?.DocumentContext.Functions.Cast<IRuleFunction>() ?? Array.Empty<IRuleFunction>());

            if (includeVariables)
                AddVariables(context, interpreter);

            AddRestContext(context, interpreter);
        }

        private static void AddRestContext(IFlowContext context, RuntimeInterpreter interpreter)
        {
            // Null when the document has no REST request action, and then nothing is declared.
            var record = RestContextDataObjectProvider.GetContextData(context);
            if (record == null)
                return;

            interpreter.Declare(record.Meta.Name, record, false);
        }

        public static void AddVariables(this IFlowContext context, RuntimeInterpreter interpreter)
        {
            context.DocumentContext.Document.AddParameterItems(interpreter, false, context.DocumentContext?.Archive?.ConfigFile);

            // Only runtime contexts carry a function invoker; other contexts leave the
            // interpreter's invoker as it was.
            if (context is IFlowRuntimeContext fContext)
                interpreter.Invoker = fContext.FunctionInvoker;
        }

        public static void SetContext(this IFlowContext context, RuntimeInterpreter interpreter)
        {
            AddVariables(context, interpreter);

            AddRestContext(context, interpreter);
        }

        public static string GetPubLocalPath(this IFlowRuntimeContext context, string virtaulPath)
        {
            var dataflowDocumentContext = context.DocumentContext;
            // Fills in the document context's missing user info from the job before that document
            // context is handed to the path conversion.
            dataflowDocumentContext.UserInfo ??= context.Job.UserInfo;
            // Only paths that IsPubUploadPath accepts are converted to local ones; any other path
            // is returned unchanged.
            if (context.Host.PubFileActionPath.IsPubUploadPath(virtaulPath))
            {
                return context.Host.PubFileActionPath.ConvertPubToLocal(virtaulPath, context.DocumentContext);
            }

            return virtaulPath;
        }
        
        public static DatabaseInfo GetDbInfo(this IFlowRuntimeContext context, string connectionName, string purpose = null) => 
            context.SharedConnectionManager.GetDbInfo(connectionName, purpose);
    }
}
