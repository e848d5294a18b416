/*
 * A process-wide registry of tool methods, created once by Instantiate from the services a builder
 * produces. Each method is stored in two maps under its bare name: one holds the method with its
 * flags, the other the owning service. A later method with the same name therefore replaces an
 * earlier one, even from another service. A call runs through PrepareMethodArguments, then
 * InvokeMethod, then HandleMethodResult. A static lock guards registration and the lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer
{
    public sealed class McpMethodHandler
    {
        private static McpMethodHandler _instance;

        /// <summary>
        /// Throws until Instantiate has run, because nothing creates the instance lazily.
        /// </summary>
        public static McpMethodHandler Instance =>
            _instance ?? throw new NullReferenceException($"{nameof(McpMethodHandler)} needs to be initialized before use.");

        private static readonly object Lock = new();

        readonly Dictionary<string, McpMethodInfo> _toolMethods     = [];
        readonly Dictionary<string, object>        _toolInstances   = [];
        readonly McpTypeConverter                  _typeConverter   = new();

        public FunctionDefinition[] AdditionalFunctionDefinitions { get; private set; } = [];

        /// <summary>
        /// Called by startup logic to register all MCP type instances.
        /// </summary>
        public static void Instantiate(McpServiceBuilder builder)
        {
            // A second call throws. The check inside the lock returns quietly if another thread
            // finished between the two checks.
            if (_instance is not null)
                throw new InvalidOperationException($"{nameof(McpMethodHandler)} is already instantiated.");

            lock (Lock)
            {
                if (_instance is not null)
                    return;

                _instance = new();

                var serviceInstances = builder.CreateServiceInstances();
                foreach (var serviceInstance in serviceInstances)
                    _instance.RegisterToolClass(serviceInstance);

                // These definitions are kept apart from the tool maps, so ToolExists and GetMethod
                // never see them.
                _instance.AdditionalFunctionDefinitions = builder.GetAdditionalFunctionDefinitions().ToArray();
            }
        }

        McpMethodHandler()
        {}

        /// <summary>
        /// Register an object instance as a tool namespace. All methods returned by
        /// the service are registered, using <see cref="McpToolAttribute"/> for their flags.
        /// </summary>
        public void RegisterToolClass(IMcpService instance)
        {
            // RegisterTool takes the same lock again. Monitor locks are reentrant on one thread,
            // so this does not deadlock.
            lock (Lock)
            {
                var methods = instance.GetMethods();

                foreach (var method in methods)
                {
                    // Methods without McpToolAttribute are still registered, with both flags
                    // false.
                    var attribute = method.GetCustomAttribute<McpToolAttribute>();
                    var methodInfo = new McpMethodInfo
                    {
                        Method = method,
                        IsClientFunction = attribute?.IsClientFunction ?? false,
                        IsForInternalUseOnly = attribute?.IsForInternalUseOnly ?? false
                    };

                    RegisterTool(methodInfo, instance);
                }
            }
        }

        /// <summary>
        /// Registers a single method. Subsequent registrations overwrite previous ones.
        /// </summary>
        void RegisterTool(McpMethodInfo mcpMethodInfo, IMcpService instance)
        {
            lock (Lock)
            {
                var methodName = mcpMethodInfo.Method.Name;

                // Both maps use the same key, so they stay in step. If two services each have a
                // method Search, only the later registration survives in either map.
                _toolMethods[methodName]     = mcpMethodInfo;
                _toolInstances[methodName]   = instance;
            }
        }

        /// <summary>
        /// Get all function definitions
        /// </summary>
        public IEnumerable<FunctionDefinition> GetToolDefinitions()
        {
            lock (Lock)
            {
                // Select is deferred: the lock covers only building the query. The maps are read,
                // and fresh definitions are created, each time the caller enumerates the result.
                return _toolMethods.Select(kvp =>
                {
                    var functionDefinition = kvp.Value.ToFunctionDefinition();

                    // The lookup uses the generated definition's Name, not the map key, so that
                    // Name must equal the method name or the indexer throws KeyNotFoundException.
                    if (_toolInstances[functionDefinition.Name] is IMcpService service)
                    {
                        functionDefinition.Category = service.Category;
                        functionDefinition.Icon = service.Icon;
                    }

                    // Ensure MCP datatype names
                    functionDefinition.ChangeParameterDatatypesToMcp();

                    return functionDefinition;
                });
            }
        }

        /// <summary>
        /// Get all function definitions
        /// </summary>
        public IEnumerable<FunctionDefinition> GetFunctionDefinitions()
        {
            lock (Lock)
            {
                 // Builds the same deferred sequence as GetToolDefinitions.
                 return _toolMethods.Select(kvp =>
                {
                    var functionDefinition = kvp.Value.ToFunctionDefinition();

                    if (_toolInstances[functionDefinition.Name] is IMcpService service)
                    {
                        functionDefinition.Category = service.Category;
                        functionDefinition.Icon = service.Icon;
                    }

                    functionDefinition.ChangeParameterDatatypesToMcp();

                    return functionDefinition;
                });
            }
        }


        /// <summary>
        /// Returns <see cref="true "/> if the method exists in the handler.
        /// </summary>
        public bool ToolExists(string toolName)
        {
            lock (Lock)
            {
                return _toolMethods.ContainsKey(toolName);
            }
        }

        /// <summary>
        /// Retrieves a method definition by tool name.
        /// </summary>
        public McpMethodInfo GetMethod(string toolName)
        {
            lock (Lock)
            {
                // Returns null for an unknown name, whereas GetInstance throws.
                return _toolMethods.GetValueOrDefault(toolName);
            }
        }

        /// <summary>
        /// Retrieves the instance for a specific tool.
        /// </summary>
        public Type GetInstance(string toolName)
        {
            lock (Lock)
            {
                if (!_toolInstances.TryGetValue(toolName, out var instance))
                    throw new NullReferenceException($"Tool {toolName} not found.");

                // Gives the runtime type of the registered service, not the service object.
                return instance.GetType();
            }
        }

        public object[] PrepareMethodArguments(MethodInfo method, FunctionDefinition function)
        {
            // Builds a new builder on each call. Null means a required argument was missing, a
            // value failed to convert, or method was null.
            var builder = new McpMethodArgumentBuilder(function, method);

            var args  = builder.BuildArguments();
            return args;
        }

        public object InvokeMethod(MethodInfo method, object instance, object[] args)
        {
            // Reflection wraps any exception the method throws in TargetInvocationException.
            return method.Invoke(instance, args);
        }

        public async Task<McpToolResponse> HandleMethodResult(object result)
        {
            if (result is Task task)
            {
                // Awaiting rethrows a faulted task's exception. Result is read through reflection
                // because the task's generic type is not known at compile time. A task type
                // without Result leaves null, and a non-task value of any other type makes the
                // cast throw InvalidCastException.
                await task;

                var resultProperty = task.GetType().GetProperty("Result");
                result = resultProperty?.GetValue(task);
            }

            return (McpToolResponse)result;
        }
    }
}
