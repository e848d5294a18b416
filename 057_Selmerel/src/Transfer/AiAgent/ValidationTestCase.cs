/*
 * Names a validation test case whose Python code builds prompt parameters through build_prompt and
 * whose output is compared with ExpectedOutput.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class ValidationTestCase : NamedBase, IHasPythonCode, INamed
{
    public string PythonCode { get; set; }

    public DataType PythonCodeReturnType => DataType.TemplateParams;

    public string PythonMethodName => "build_prompt";

    public string PythonMethodSignature => new PythonMethodSignature(this).GetSignature();

    public string[] Arguments => ["agent_context : AiAgentContext", "data_context : AiDataContext"];

    public string ExpectedOutput { get; set; } = string.Empty;

    public string ReturnVariable { get; set; } = "result";
}
