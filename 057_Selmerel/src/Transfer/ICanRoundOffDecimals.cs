/*
 * Exposes a count of decimal places and whether decimals can be rounded off.
 */
namespace Selmerel.Transfer
{
	public interface ICanRoundOffDecimals
	{
		int DecimalPlaces { get; set; }

		bool CanRoundOffDecimals { get; }
	}
}
