/*
 * Holds an AI prompt template whose text contains {name} or {name:type} placeholders, and turns it
 * into a parameter list, a resolved prompt, a prompt with a function list, and generated Python
 * wrapper code. Setting Text runs Compile, which walks every placeholder through AddParameter and
 * rebuilds Parameters from the collected name-to-type map. Resolve later substitutes
 * caller-supplied values keyed by the same raw placeholder text and caches the result in
 * ResolvedText. The template owns its LlmModel: the Llm setter links the model back to the
 * template, and the Name setter replaces the model's output layout, which Layout reads and writes.
 */
using System.Text;
using System.Text.Json;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Parser;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.Transfer.AiAgent;

public class AiTemplate : IHasLayout, INamed, IHasMcpFunctions, IHasPythonCode
{
    /// <summary>
    /// Set only by Resolve; stays null until Resolve has run.
    /// </summary>
    private string _resolvedText;

    private string text = string.Empty;

    private string systemPrompt = string.Empty;

    private string name = string.Empty;

    private LlmModel llm = new LlmModel();

    public string DocumentDescription { get; set; } = "";
    public string UserPrompt { get; set; } = string.Empty;
    public string UserPromptTemplateName { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;

    [XmlIgnore]
    public List<AiTemplateParameter> Parameters { get; set; } =
        new List<AiTemplateParameter>();

    public List<string> Functions { get; set; } = new List<string>();

    public string ReturnVariable { get; set; } = "result";
    public string PythonMethodName { get; set; } = "run";

    public AiTemplate()
    {
        // Links the default model back to this template, as the Llm setter does for a replacement
        // model.
        Llm.ParentTemplate = this;
    }

    public string SystemPrompt
    {
        get { return systemPrompt; }
        set { systemPrompt = value; }
    }

    public AiTemplateType TemplateType { get; set; }
    public bool UseClusterMasterPrompt { get; set; }

    public LlmModel Llm
    {
        get { return llm; }
        set
        {
            llm = value;
            // A newly assigned model is linked back here so it can reach its owning template.
            Llm.ParentTemplate = this;
        }
    }

    public string Name
    {
        get { return name; }
        set
        {
            name = value;
            // Each rename discards any existing output layout for a new empty RecordLayout with
            // the same name, so setting Name after Layout loses that layout.
            Llm.OutputLayout = new RecordLayout
            {
                Name = this.Name
            };
        }
    }

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            // Collects placeholder text mapped to Python type names, filled by AddParameter
            // through Compile.
            var parameters = new Dictionary<string, string>();
            try
            {
                Compile(parameters);
            }
            catch (LangException)
            {
            }

            // Parameters is cleared and rebuilt on every assignment, so it always mirrors the
            // latest text. For "Hi {user} {count:int}" the keys are "user" and "count:int".
            this.Parameters.Clear();
            parameters.ForEach(item =>
            {
                this.Parameters.Add(new AiTemplateParameter
                {
                    Name = item.Key,
                    DataType = item.Value,
                });
            });
        }
    }

    public void Compile(Dictionary<string, string> dictionary = null)
    {
        dictionary ??= [];
        // The interpolator calls AddParameter once for each placeholder it finds. Collection
        // expressions and names with dots or spaces are turned off here.
        var interpolator = new InterpolatedProcessor(expr => AddParameter(dictionary, expr))
        {
            CanProcessCollections = false,
            CanHaveDotsAndSpaces = false
        };
        interpolator.Process(text);
    }

    public bool CanTemplateBeEmpty { get; set; }

    [XmlIgnore]
    public string ResolvedText
    {
        get
        {
            // An unresolved template is treated as the empty string only when empty templates are
            // allowed and Text is blank; otherwise the cached value, possibly null, is returned.
            if (string.IsNullOrWhiteSpace(_resolvedText) && CanTemplateBeEmpty && string.IsNullOrWhiteSpace(Text))
            {
                return string.Empty;
            }

            return _resolvedText;
        }
        private set { _resolvedText = value; }
    }

    public string TextWithFunctions => GetTextWithFunctions();

    public ErrorInfo ErrorInfo { get; set; }

    private string GetTextWithFunctions()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.AppendLine(Text);
        stringBuilder.AppendLine();
        stringBuilder.Append("<functions>");
        foreach (var function in Functions)
        {
            stringBuilder.Append("<function>");
            // Each entry is serialized as a JSON string, so Math.Add appears as "Math.Add" with
            // quotes inside its function tags.
            var jSonFunction =
                JsonSerializer.Serialize(function);
            stringBuilder.Append(jSonFunction);
            stringBuilder.Append("</function>");
        }

        stringBuilder.Append("</functions>");
        return stringBuilder.ToString();
    }

    public string GetWrapperCode(bool isStub = false)
    {
        // A new generator runs a full generation on each call; only the wrapper code of its result
        // is returned.
        var generator = new TemplatePythonWrapperGenerator();
        var generated = generator.GenerateForTemplate(this, isStub);
        return generated.WrapperCode;
    }
    
    /// <summary>
    /// Gets the editor snippet generated for this template.
    /// </summary>
    public string GetEditorSnippet(bool isStub = false)
    {
        var generator = new TemplatePythonWrapperGenerator();
        var generated = generator.GenerateForTemplate(this, isStub);
        return generated.EditorSnippet;
    }

    public string Resolve(IReadOnlyDictionary<string, string> values)
    {
        // Each placeholder is looked up by its exact raw text, including any ":type" suffix, so
        // {count:int} needs the key "count:int". A missing key records an ErrorInfo, puts an empty
        // string in the output and lets processing go on, so only the last missing name stays in
        // ErrorInfo.
        var interpolator = new InterpolatedProcessor(info =>
        {
            if (values.TryGetValue(info.ExpressionText, out var value))
            {
                return value;
            }

            ErrorInfo = new ErrorInfo("Parameter {0} not found in provided values. Position {1}",
                info.ExpressionText, info.Position);
            return string.Empty;
        }) { CanProcessCollections = false };
        return ResolvedText = interpolator.Process(Text);
    }

    public string AddParameter(Dictionary<string, string> dictionary, ExpressionInfo info)
    {
        // Throws when the expression text is the very same string instance as SystemPrompt; an
        // equal but separate string does not match.
        if (!string.IsNullOrEmpty(SystemPrompt) && ReferenceEquals(info.ExpressionText, SystemPrompt))
        {
            ErrorInfo = new ErrorInfo("System Prompt cannot contain parameters", info.Position);
            throw new CPException("System Prompt cannot contain parameters.");
        }

        var expression = info.ExpressionText;
        if (string.IsNullOrWhiteSpace(expression))
        {
            ErrorInfo = new ErrorInfo("Parameter name cannot be empty. Position {0}", info.Position);
            return null;
        }

        // "count:int" splits into a name and a type; "a:b:c" gives three parts and is rejected
        // below.
        var items = expression.Split(':');
        if (items.Length > 2)
        {
            ErrorInfo = new ErrorInfo("Invalid parameter format {0}. Position {1}", info.ExpressionText,
                info.Position);
            return null;
        }

        if (!Common.IsValidName(items[0]))
        {
            ErrorInfo = new ErrorInfo("Invalid parameter name {0}. Position {1}", info.ExpressionText, info.Position);
            return null;
        }

        // The whole expression is the key, so {count} and {count:int} become two entries. Without
        // a type the parameter defaults to "str". Returning an empty string on success removes the
        // placeholder from the processed output.
        dictionary[expression] = items.Length == 2
            ? GetValidPythonType(items[1])
            : "str";
        return string.Empty;
    }

    public static AiTemplate FromText(string name, string text, List<FunctionDefinition> functions)
    {
        // Name is assigned before Text, so the output layout is reset before the text is compiled
        // into Parameters.
        var template = new AiTemplate
        {
            Name = name,
            Text = text,
        };

        if (functions != null)
        {
            // Each function is stored as Category.Name, for example Math.Add.
            template.Functions = functions
                .Select(function => function.Category + "." + function.Name)
                .ToList();
        }

        return template;
    }

    public static AiTemplate FromText(string name, string text, List<string> functions = null)
    {
        var template = new AiTemplate
        {
            Name = name,
            Text = text,
        };

        if (functions != null)
        {
            template.Functions = functions;
        }

        return template;
    }

    private static string GetValidPythonType(string type)
    {
        // Maps a declared placeholder type to a Python type name through the wrapper generator.
        return TemplatePythonWrapperGenerator.GetPythonTypeForDataType(type);
    }

    public string PythonCode { get; set; }

    [XmlIgnore]
    public DataType PythonCodeReturnType => DataType.String;


    public static string DefaultTemplateText => "Please provide a clear, concise, and accurate response to the following query: {UserQuery}";
    public static string DefaultSystemTemplateText => "You are a helpful AI Assistant. All your responses must be clear and concise.";
    /// <summary>
    /// The default code reads the last user message and returns it as the single template
    /// parameter, which matches the {UserQuery} placeholder in DefaultTemplateText.
    /// </summary>
    public static string DefaultPythonCode => "def run(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :\r\n\r\n    userQuery = agent_context.Memory.Messages.LastUserMessageText\r\n\r\n    return TemplateParams(userQuery)";

    [XmlIgnore]
    public string[] Arguments => ["agent_context : AiAgentContext", "data_context : AiDataContext"];

    [XmlIgnore]
    public string PythonMethodSignature => new PythonMethodSignature(this).GetSignature();

    public BaseLayout Layout
    {
        get => Llm.OutputLayout;
        // Only a RecordLayout can be assigned; any other layout type fails the cast.
        set => Llm.OutputLayout = (RecordLayout)value;
    }

    public bool SupportsTreeLayout => true;

    /// <summary>
    /// The path is not used, and the template's single output layout is returned for every path.
    /// </summary>
    public BaseLayout GetLayout(string objectPath)
    {
        return Layout;
    }

    public void BuildLayout(
        IFlowContext context,
        LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
    }
}
