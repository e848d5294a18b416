/*
 * Exposes a read-only FlowDocumentParameterInfo; IFlowItemDataStartJob declares a settable
 * property of the same name and type.
 */
namespace Selmerel.Transfer
{
    public interface IHasLegacyParameterForCompatibility
    {
        FlowDocumentParameterInfo ParameterInfo { get; }
    }
}
