using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Settings for one Python run: preamble lines, supporting modules and the user code.
/// </summary>
public class PythonRunSettings 
{
    public List<string> Dependencies { get; set; } = [];

    public List<string> SupportingModules { get; set; } = [];

    public List<string> PyInstances { get; set; } = [];

    public Dictionary<string, object> Instances { get; set; } = [];

    public string? Code { get; set; }

    public string? EntryPoint { get; set; }

    public string? OutputVariable { get; set; }

    /// <summary>
    /// This is a field, not a property.
    /// </summary>
    public CancellationToken? CancellationToken;

    public Func<object, object>? PostProcessCode { get; set; }

    public bool ResolveTemplate { get; set; }

    public bool CreateDictionary { get; set; }

    /// <summary>
    /// Python preamble for AI agent scripts. Order matters: clr must be imported before
    /// AddReference, and AiDataContext must be imported before data_context is built. The auth
    /// token is read each time the preamble is requested, so the current token is used. A
    /// server uses the tenant token and a client uses the app token.
    /// </summary>
    private static string[] aiAgentDependencies => new[]
    {
        "import clr",
        "clr.AddReference(\"Selmerel\")",
        "from Selmerel.Transfer.AiAgent import *",
        "from Selmerel.DataTransfer.AIFeatures import *",
        "from Selmerel.DataContracts.PythonServer import *",
        "from Selmerel.Core.AI.Tools import *",
        "import dynamic",
        "dynamic._patch()",
        "from aidatacontext import AiDataContext",
        $"data_context = AiDataContext(\"{(JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken)}\")",
        "def _session_injector(agent_context : AiAgentContext, data_context : AiDataContext): ",
        "\tsess = getattr(agent_context, '_ParentSession', None)",
        "\tif sess is not None:",
        "\t\tdata_context._set_session(sess)",
        "\t\treturn",
        "\tbase_sess = getattr(agent_context, '_ParentSessionBase', None)",
        "\tif base_sess is not None:",
        "\t\tdata_context._set_session_base(base_sess)",

    };

    /// <summary>
    /// Copies the preamble lines into this instance's own Dependencies list.
    /// </summary>
    public static PythonRunSettings CreateAiAgentRunSettings(string code)
    {
        var settings = new PythonRunSettings
        {
            Code = code
        };

        settings.Dependencies.AddRange(aiAgentDependencies);

        return settings;
    }

    /// <summary>
    /// Output order is dependencies, a blank line, supporting modules, a blank line, then Code. A
    /// section that is empty gets no blank line. A null Code still appends an empty line.
    /// </summary>
    public string BuildFullCode()
    {
        var sb = new StringBuilder();

        if (Dependencies.Any())
        {
            foreach (var dependency in Dependencies)
            {
                sb.AppendLine(dependency);
            }
            sb.AppendLine();
        }

        if (SupportingModules.Any())
        {
            foreach (var module in SupportingModules)
            {
                sb.AppendLine(module);
            }
            sb.AppendLine();
        }

        sb.AppendLine(Code);

        return sb.ToString();
    }

    /// <summary>
    /// Throws when Code is null, empty or whitespace.
    /// </summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Code))
        {
            throw new CPException("Code cannot be empty");
        }
    }
}
