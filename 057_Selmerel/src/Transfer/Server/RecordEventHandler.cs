/*
 * Internal event delegate that takes a sender and a RecordEventArgs, following the usual
 * EventHandler shape.
 */
namespace Selmerel.Transfer.Server
{
    internal delegate void RecordEventHandler(object sender, RecordEventArgs args);
}
