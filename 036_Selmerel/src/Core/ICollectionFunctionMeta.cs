/*
 * Adds a read-only InstanceClassName to collection function metadata.
 */
namespace Selmerel.Core
{
	public interface ICollectionFunctionMeta: IMetaFunction, IMetaObject
	{
		string InstanceClassName { get; }
	}
}
