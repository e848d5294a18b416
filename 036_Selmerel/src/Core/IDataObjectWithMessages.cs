/*
 * A data object that also carries a message list and a message object.
 */
namespace Selmerel.Core
{
	public interface IDataObjectWithMessages: IDataObject
	{
		IDataObject MessageObject { get; }
		MessageItemList Messages { get; }
		bool HasMessages { get; }
	}
}
