/*
 * Builds the MCP service set by reflection. CreateServiceInstances scans each assembly in the
 * options for concrete IMcpService types, passes them through the overridable AllowedInOptions
 * filter, and creates an instance of each. GetAdditionalFunctionDefinitions turns the public
 * methods of client-service interfaces into function definitions flagged as client functions. Both
 * read only the options object given at construction.
 */
using System.Reflection;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;

namespace Selmerel.Core.AI.MCP;

public class McpGraphOptions
{
	public string Layout { get; set; }
	public bool Interactive { get; set; }
	public (string Name, object Value)[] Style { get; set; }
}
public class McpDiagramOptions
{
    public string Layout { get; set; }
    public bool Interactive { get; set; }
    public (string Name, object Value)[] Style { get; set; }
}
public class McpJobOptions
{
	public bool Async { get; set; }
	public int Timeout { get; set; }
	public (string Name, object Value)[] AdditionalOptions { get; set; }
}
public class McpPromptOptions
{
	public bool Required { get; set; }
	public string DefaultValue { get; set; }
	public (string Name, object Value)[] Validation { get; set; }
}

public class McpServiceBuilder
{
	protected readonly McpServiceBuilderOptions _options;

	public McpServiceBuilder(McpServiceBuilderOptions options)
	{
		_options = options;
	}

	/// <summary>
	/// ExecutionAssemblies has no default, so it must be set before this is called.
	/// Activator.CreateInstance needs a public parameterless constructor, and a service type
	/// without one makes the call throw.
	/// </summary>
	public virtual IEnumerable<IMcpService> CreateServiceInstances()
	{
		var allServices = new List<IMcpService>();

		foreach (var assembly in _options.ExecutionAssemblies)
		{
			var executedServices = assembly.GetTypes()
					.Where(t => typeof(IMcpService).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract)
					.Where(AllowedInOptions)
					.Select(serviceType => (IMcpService)Activator.CreateInstance(serviceType))
					.ToArray();

			allServices.AddRange(executedServices);
		}

		return allServices;
	}

	/// <summary>
	/// Subclasses override this to drop types; the base keeps every type.
	/// </summary>
	protected virtual bool AllowedInOptions(Type t)
	{
		return true;
	}

	/// <summary>
	/// Runs lazily as an iterator, so no assembly is scanned until the result is enumerated.
	/// Type.GetMethods on an interface returns only the members that interface declares itself,
	/// property accessors included, not those of interfaces it extends.
	/// </summary>
	public IEnumerable<FunctionDefinition> GetAdditionalFunctionDefinitions()
	{
		var clientServices = _options.AdditionalFunctionAssemblies.SelectMany(a => a.GetTypes())
			.Where(t => t.IsInterface && typeof(IMcpClientService).IsAssignableFrom(t));

		foreach (var clientServiceType in clientServices)
		{
			var functions = clientServiceType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
			foreach (var function in functions)
			{
				var m = new McpMethodInfo
				{
					Method = function,
					IsClientFunction = true
				};

				var info = m.ToFunctionDefinition();
				info.ChangeParameterDatatypesToMcp();

				yield return info;
			}
		}
	}
}

public class McpServiceBuilderOptions
{
	public bool IncludeInternal { get; set; }
	public bool IncludeExternal { get; set; }

	public IServerComponentHost Host { get; set; }

	public Guid ClientId { get; set; }

	public Assembly[] ExecutionAssemblies { get; set; }
	public Assembly[] AdditionalFunctionAssemblies { get; set; } = [];
}
