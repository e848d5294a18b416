namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks a flow item type that takes no configuration parameters, so editors offer no parameter
	/// options for it.
	/// </summary>
	public interface IDoNotSupportParameters
	{
	}
}
