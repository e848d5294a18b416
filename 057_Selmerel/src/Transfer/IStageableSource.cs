/*
 * Flags whether a source can be staged.
 */
namespace Selmerel.Transfer
{
    internal interface IStageableSource
    {
        bool CanStage { get; set; }
    }
}
