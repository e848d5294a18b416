/*
 * Exposes the database action string tied to a data object.
 */
namespace Selmerel.Core
{
	public interface IDataObjectWithDbAction
	{
		string DbAction { get; }
	}
}
