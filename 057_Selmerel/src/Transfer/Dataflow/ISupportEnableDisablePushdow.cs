/*
 * Lets a component expose a settable CanPushdown switch.
 */
namespace Selmerel.Transfer.Dataflow
{
    public interface ISupportEnableDisablePushdow
    {
        bool CanPushdown { get; set; }
    }
}
