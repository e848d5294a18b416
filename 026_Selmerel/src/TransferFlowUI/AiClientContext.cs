using System.Reflection;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;

namespace Selmerel.TransferFlowUI;

/// <summary>
///   Class AiClientContext
/// </summary>
/// <seealso cref="McpServiceBase" />
/// <seealso cref="IClientContext" />
public class AiClientContext: McpServiceBase, IClientContext
{
    private readonly ILogger<IAiClient> _logger = new AiClientLogger();
    protected ITransferServerProxyAsync Proxy => JaldaLinContext.Client.Servers.CurrentAsync ?? JaldaLinContext
        .GetInstance(TenantContext.TenantName)?
        .ProxyAsync;

    /// <summary>
    /// Gets a value indicating the name of the service.
    /// </summary>
    /// <value>The name of the service.</value>
    public override string ServiceName => "ClientContext";

    /// <summary>
    /// Gets a value indicating the category.
    /// </summary>
    /// <value>The category.</value>
    public override string Category => "ClientContext";

    /// <summary>
    /// Gets a value indicating the icon.
    /// </summary>
    /// <value>The icon.</value>
    public override string Icon => Localizable.Images.ClientContextToolIcon;

    /// <summary>
    ///   Provides the client context.
    /// </summary>
    /// <param name="request">The AI request packet.</param>
    /// <returns>
    ///   The AI response packet.
    /// </returns>
    public AiResponsePacket ProvideClientContext(AiRequestPacket request)
    {
        // The response is linked to its request up front, so every early return still answers with
        // an empty payload.
        var response = new AiResponsePacket()
        {
            Payload = string.Empty
        };
        response.SetAiRequestPacket(request);
        try
        {
            var methodName = request.MethodName;
            var typeName = request.TypeName;
            // Only types in this namespace that derive from AiClientContext can be reached. For
            // example, TypeName "DataPrepClientContext" resolves to
            // "Selmerel.TransferFlowUI.DataPrepClientContext".
            var type = Type.GetType("Selmerel.TransferFlowUI." + typeName);
            if (type == null || type.IsAbstract || !typeof(AiClientContext).IsAssignableFrom(type))
                return response;

            var method = type.GetMethod(methodName,
                BindingFlags.Public | BindingFlags.Instance);
            // Property accessors and inherited object members such as ToString are rejected, so
            // only public instance methods declared in this hierarchy can run.
            if (method == null || method.IsSpecialName || method.DeclaringType == null
                || !typeof(AiClientContext).IsAssignableFrom(method.DeclaringType))
                return response;

            // Each request gets a fresh instance, which needs a public parameterless constructor.
            var instance = Activator.CreateInstance(type);
            var methodParameters = method.GetParameters();
            var parameters = new List<object>();
            foreach (var methodParameter in methodParameters)
            {
                // Parameters are matched by name only. If any declared parameter is absent,
                // including optional ones, the call is abandoned.
                var parameter = request.Parameters.FirstOrDefault(p => p.Name == methodParameter.Name);
                if (parameter == null)
                    return response;

                // Non-primitive values are passed through a JSON round trip to convert the
                // incoming object into the declared type. Primitives are passed as they arrive, so
                // their runtime type must already match.
                if (parameter.Value != null && !methodParameter.ParameterType.IsPrimitive)
                {
                    try
                    {
                        var deserializedValue = System.Text.Json.JsonSerializer.Deserialize(System.Text.Json.JsonSerializer.Serialize(parameter.Value),
                            methodParameter.ParameterType);
                        parameters.Add(deserializedValue);
                    }
                    catch(Exception)
                    {
                        _logger.LogError("Error: ProvideClientContext (Parameters)");
                        return response;
                    }
                }
                else
                {
                    parameters.Add(parameter.Value);
                }
            }
            object result;
            // The method runs through the selected document's dispatcher when the caller is off its
            // UI thread, and directly otherwise.
            if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
            {
                result = windowControl.Dispatcher?.Invoke(() => method.Invoke(instance, parameters.ToArray()));
            }
            else
            {
                result = method.Invoke(instance, parameters.ToArray());
            }

            var responseText = result != null
                ? JsonConverterHelper.Serialize(result)
                : null;
            response.Payload = responseText;

            return response;
        }
        catch (Exception)
        {
            _logger.LogError("Error: ProvideClientContext");
            return response;
        }
    }

    /// <summary>
    ///   Gets the selected document.
    /// </summary>
    protected IDocumentWindowContentControl SelectedDocument => IdeManager.Instance.SelectedDocument;

    /// <summary>
    /// Gets or sets the client identifier.
    /// </summary>
    /// <value>The client identifier.</value>
    public Guid ClientId { get; set; }

    /// <summary>
    /// Gets the name of the active document.
    /// </summary>
    /// <returns>Name of the document.</returns>
    [McpTool(true, true)]
    public string GetActiveDocumentName()
    {
        // WPF controls may be read only on their owning thread, so off-thread calls re-enter this
        // method through that thread's dispatcher.
        if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
        {
            return windowControl.Dispatcher.Invoke(GetActiveDocumentName);
        }

        // Text holds the display name, and this line throws if no document is selected.
        return SelectedDocument.Text;
    }


    /// <summary>
    /// Gets the full path of the active document.
    /// </summary>
    /// <returns>Full path of the document.</returns>
    [McpTool(true, true)]
    public string GetActiveDocumentPath()
    {
        if (SelectedDocument is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
        {
            return windowControl.Dispatcher.Invoke(GetActiveDocumentPath);
        }

        return SelectedDocument?.FileName;
    }


    /// <summary>
    /// Gets the document text.
    /// </summary>
    public string GetDocumentText(string documentPath = null)
    {
       // The path argument is ignored and the text always comes from the selected document.
       return SelectedDocument.GetDescription(null);
    }

    /// <summary>
    /// Gets the json schema.
    /// </summary>
    public string GetJsonSchema(string documentPath = null)
    {
        return "The json schema fetching tool is not available yet.";
    }

    /// <summary>
    /// Gets the names of the documents open in the designer.
    /// </summary>
    /// <returns>Names of the documents open in the designer.</returns>
    [McpTool(true, true)]
    public IEnumerable<string> GetOpenDocuments()
    {
        // The query is deferred, so the dispatcher hops happen when the caller enumerates it, not
        // when this method returns.
        return IdeManager.Instance.ActiveDocuments.OfType<IDocumentWindowContentControl>()
            .Select(doc =>
            {
                if (doc is UserControl windowControl && !windowControl.Dispatcher.CheckAccess())
                {
                    return windowControl.Dispatcher.Invoke(() => doc.Text);
                }

                return doc.Text;
            });
    }

    /// <summary>
    /// Gets the schema descriptor.
    /// </summary>
    [McpTool(true, true)]
    public string GetSchemaDescriptor(string documentPath = null)
    {
        return "The schema descriptor fetching tool is not available yet.";
    }
}
