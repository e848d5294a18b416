/*
 * Collects the public instance methods of each interface in the assembly that holds
 * McpToolExecuter which extends IMcpService, leaving out IMcpInternalService. Each method becomes
 * a function definition whose parameter types are switched to MCP types, and the whole list goes
 * to the Python wrapper generator. The command runs asynchronously, and PerformAsync only awaits
 * the static GenerateMcpWrappers, so the generation can also be started without the command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

class CommandDebugGenerateMcpWrappers : DevCommandBase
{
    public CommandDebugGenerateMcpWrappers()
    {
        Descriptor = Localizable.Commands.GenerateMcpWrappers;
        IsAsync    = true;
    }

    protected override async Task PerformAsync()
    {
        await GenerateMcpWrappers();
    }

    public static List<Type> CreatedTypes = new List<Type>();

    public static async Task GenerateMcpWrappers()
    {
        var aiDataExchangeAssembly = Assembly.GetAssembly(typeof(McpToolExecuter));
        var assemblies             = new List<Assembly>() { aiDataExchangeAssembly };
        var allTypes               = assemblies.SelectMany(a => a.GetTypes());

        // IsAssignableFrom is also true for IMcpService itself, so if that interface is declared
        // in this assembly its own methods are included too.
        var allInterfaces = allTypes.Where(t => t.IsInterface && t != typeof(IMcpInternalService) &&
                                                typeof(IMcpService).IsAssignableFrom(t));

        List<FunctionDefinition> mcpTools = new List<FunctionDefinition>();
        foreach (var i in allInterfaces)
        {
            // On an interface type, GetMethods returns only the members it declares, not those of
            // the interfaces it inherits.
            var methods = i.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (var method in methods)
            {
                var methodInfo = new McpMethodInfo()
                {
                    Method          = method,
                    IsClientFunction = true,
                };

                var wrapper = methodInfo.ToFunctionDefinition();
                // The conversion runs on each definition before it is collected, so the generator
                // receives MCP parameter types only.
                wrapper.ChangeParameterDatatypesToMcp();
                mcpTools.Add(wrapper);
            }
        }

        FunctionDefinitionPythonWrapperGenerator.GeneratePythonMethods(mcpTools);
        FilePath.Combine(AssemblyExtensionMethods.GetDirectory(Assembly.GetExecutingAssembly()),
                         "PythonInterpreterScripts", "python_stubs", "selmerel", "ai_agent", "__init__.py");
    }
}
