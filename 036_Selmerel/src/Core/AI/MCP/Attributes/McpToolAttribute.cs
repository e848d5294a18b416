namespace Selmerel.Core.AI.MCP.Attributes;

/// <summary>
/// Attribute that marks a class or method as an MCP tool.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
public class McpToolAttribute : Attribute
{
	/// <summary>
	/// Gets or sets a value indicating whether the function is declared as a client function.
	/// </summary>
	/// <remarks>
	/// Client functions indicate that the execution will happen on the client side (e.g., data modeler)
	/// and the result will passed back on to the server.
	/// .NET note: this is a .NET-only facility for determining which functions should
	/// be called from the .client and which functions should be called serverside
	/// </remarks>
	public bool IsClientFunction { get; set; }
	
	/// <summary>
	/// Gets or sets a value indicating whether the function is intended for internal use only.
	/// </summary>
	/// <remarks>
	/// MCP backlisting can be used to hide functions from the public API.
	/// </remarks>
	public bool IsForInternalUseOnly { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the tool only reads and changes nothing.
	/// </summary>
	public bool IsReadOnly { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the tool is registered dynamically.
	/// </summary>
	public bool IsDynamic { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the tool is shown in the menu.
	/// </summary>
	public bool ShowInMenu { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the tool produces output for the caller.
	/// </summary>
	public bool ProducesOutput { get; set; } = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="McpToolAttribute"/> class. The tool classes also name
	/// readOnly (the same as isReadOnly) and further flags that nothing here reads.
	/// </summary>
	public McpToolAttribute(bool isClientFunction = false, bool isForInternalUseOnly = false, bool isReadOnly = false, bool isDynamic = false, bool showInMenu = true,
		bool readOnly = false, bool isAuditMode = false, bool IsClientTool = false, bool ExtendedHelp = false, bool thinking = false, bool isUserFacing = false, bool Manual = false, bool requiresOpenDocument = false, bool pureFunction = false, bool permittedInAskMode = false, bool metaTool = false, bool isAsync = false, bool invokesUIAction = false, bool autoApprove = false, bool SupportsLargeLanguageModels = false, bool isUpdateTool = false, bool autoTrack = false)
	{
		// A bare [McpTool] marks a tool that runs on the server, is not internal-only, may change
		// data, is not dynamic and shows in the menu.
		IsClientFunction = isClientFunction;
		IsForInternalUseOnly = isForInternalUseOnly;
		IsReadOnly = isReadOnly || readOnly;
		IsDynamic = isDynamic;
		ShowInMenu = showInMenu;
	}
}
