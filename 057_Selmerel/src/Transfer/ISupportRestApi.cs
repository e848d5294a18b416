namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a flow item that calls or publishes a REST API.
	/// </summary>
	public interface ISupportRestApi
	{
	}
}
