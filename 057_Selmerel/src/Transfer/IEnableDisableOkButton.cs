/*
 * States whether the OK button should be enabled.
 */
namespace Selmerel.Transfer
{
	public interface IEnableDisableOkButton 
	{
		bool EnableOkButton { get; }
	}
}
