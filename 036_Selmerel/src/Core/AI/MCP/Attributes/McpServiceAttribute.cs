namespace Selmerel.Core.AI.MCP.Attributes;

/// <summary>
/// Attribute that marks a class as an MCP service and describes it.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class McpServiceAttribute : Attribute
{
	public McpServiceAttribute(string description = null)
	{
		Description = description;
	}

	/// <summary>
	/// Gets or sets the description of the service.
	/// </summary>
	public string Description { get; set; }
}
