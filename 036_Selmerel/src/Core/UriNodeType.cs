namespace Selmerel.Core
{
	/// <summary>
	/// Types of UriNodes 
	/// </summary>
	public enum UriNodeType
	{
		/// <summary>
		/// Any hard-coded path component
		/// </summary>
		Path,

		/// <summary>
		/// URI argument. Descendant of this node type is either 
		///    user:// - URI argument preceeding a colon is taken as method named argument 
		/// or    
		///    udf://   - URI argument preceeding a colon means that everything succeeding it 
		///             is aimed to be UDF
		/// </summary>
		Parameter,

		/// <summary>
		/// Specifies what further nodes should be treated as (ResourceType, e.g. sync, dataset, ...)
		/// </summary>
		ResourceType
	}
}
