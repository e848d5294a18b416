/*
 * Lets an action update its layout from a meta object.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface ICanImportLayoutFromJson
	{
		void UpdateLayout(IMetaObject metaObject);
	}
}
