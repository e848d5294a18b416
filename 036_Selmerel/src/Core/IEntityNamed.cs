/*
 * Adds a read-write entity name to a named object.
 */
namespace Selmerel.Core
{
	public interface IEntityNamed : INamed
	{
		string EntityName { get; set; }
	}
}
