/*
 * Holds a user's first, middle and last name, the id of the entity the user belongs to, and two
 * administrator flags, as a persistable table.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core;

[PersistableTable]
public class AUser: PersistableBase
{
	public string FirstName { get; set; }
	public string MiddleName { get; set; }
	public string LastName { get; set; }

	public long EntityId { get; set; }

	public bool IsEntityAdmin { get; set; }

	public bool IsSuperUser { get; set; }
}
