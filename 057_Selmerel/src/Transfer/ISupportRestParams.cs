namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a REST flow item whose requests take parameters (path, query and header parameters).
	/// </summary>
	public interface ISupportRestParams
	{
	}
}
