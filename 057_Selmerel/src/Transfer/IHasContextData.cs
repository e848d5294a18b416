/*
 * Pairs a read-only context RecordObject with a method to build that object.
 */
namespace Selmerel.Transfer
{
    public interface IHasContextData
    {
        RecordObject ContextData { get; }
        void BuildContextDataObject();
    }
}
