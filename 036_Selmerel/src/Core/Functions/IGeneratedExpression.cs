namespace Selmerel.Core.Functions
{
	/// <summary>
	/// Represents an expression that has been generated, and can run without being
	/// interpretted.
	/// </summary>
	public interface IGeneratedExpression
	{
		/// <summary>
		/// When actually run, you have no way of knowing what components will run, so the 
		/// code can provide a runtime interpreter.   Some operations, such as querying a component,
		/// are not open to the kind of access that a generated class can provide.  It might
		/// be possible to eliminate this.  It is something I have not experimented with.
		/// </summary>
		object Run(IRuntimeInterpreter interpreter);
	}
}
