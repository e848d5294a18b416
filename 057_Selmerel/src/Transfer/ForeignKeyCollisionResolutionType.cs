/*
 * Ways to resolve a foreign key name that collides with a child field. Each member carries the
 * same label twice, as a Display name and as an EnumDescription. ReplaceChildField is pinned to 0,
 * so RenameChildField is 1 and RenameMigratingField is 2.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public enum ForeignKeyCollisionResolutionType
	{
		[Display(Name = "Use Parent Key Name, Drop Child Field")]
        [EnumDescription("Use Parent Key Name, Drop Child Field")]
		ReplaceChildField = 0,

		[Display(Name = "Use Parent Key Name, Rename Child Field")]
        [EnumDescription("Use Parent Key Name, Rename Child Field")]
		RenameChildField,

        [Display(Name = "Add Child Field With New Name")]
        [EnumDescription("Add Child Field With New Name")]
        RenameMigratingField,
	}
}
