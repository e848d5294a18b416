namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a flow item whose raw request and response data can be previewed.
	/// </summary>
	public interface ISupportsPreviewRawData
	{
	}
}
