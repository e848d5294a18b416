using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;

namespace Selmerel.Transfer;

public class AiSemanticMatchProcessor
{
    private IFlowRuntimeContext _context;

    private readonly LlmGenerationTemplate Template;

    /// <summary>
    /// Initializes a new instance of the class.
    /// </summary>
    /// <param name="template">The template.</param>
    /// <param name="context">The context.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public AiSemanticMatchProcessor(LlmGenerationTemplate template = null, IFlowRuntimeContext context = null)
    {
        _context = context;
        // The default null is rejected, so the optional parameter cannot actually be left out.
        Template = template ?? throw new ArgumentNullException(nameof(template));
    }

    /// <summary>
    /// Gets the ai semantic matches.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="target">The target.</param>
    /// <returns>The suggested source-to-target field mappings.</returns>
    public Core.CommonAIModels.Mapper[] GetAiSemanticMatches(IMetaObject source, IMetaObject target)
    {
        var string_result = new TemplateRunner(Template, _context).RunTemplate(source, target, string.Empty);

        // Target names are prefixed with the top-level name of the target meta.
        return BuildMapFromResult(string_result, target.GetTop().Name);
    }

    /// <summary>
    /// Expects one "source,target" pair per line; lines that do not split into exactly two
    /// non-empty parts are dropped. Example: "a, b" maps Source.a to Root.b.
    /// </summary>
    private Core.CommonAIModels.Mapper[] BuildMapFromResult(string result, string name) =>
        result.Split("\n", StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(line => line.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries))
            .Where(pair => pair.Length == 2).Select(pair => new Core.CommonAIModels.Mapper()
            {
                Source = "Source." + pair[0], Target = name + "." + pair[1]
            })
            .ToArray();
    }
