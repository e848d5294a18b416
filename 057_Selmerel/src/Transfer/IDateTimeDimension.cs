/*
 * Built-in entity that states whether it is a date or time dimension.
 */
namespace Selmerel.Transfer
{
	public interface IDateTimeDimension : IBuiltInEntity
	{
		bool IsDateOrTimeDimension { get; }
	}
}
