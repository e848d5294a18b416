namespace Selmerel.Parser;

/// <summary>
/// Represents a processing step.
/// </summary>
public enum LangProcessingStep
{
	/// <summary>
	/// No processing step.
	/// </summary>
	None,

	/// <summary>
	/// Lexical analysis processing step.
	/// </summary>
	LexicalAnalysis,

	/// <summary>
	/// Parsing processing step.
	/// </summary>
	Parsing,

	/// <summary>
	/// Semantic analysis processing step.
	/// </summary>
	TypeChecking,

	/// <summary>
	/// Code generation processing step.
	/// </summary>
	CodeGeneration,

	/// <summary>
	/// Code execution processing step.
	/// </summary>
	CodeExecution,
}
