namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// endOfInputComplete shows whether all input has been read when rendering happens.
    /// </summary>
    public interface IModelInfoProcessor
    {
        void Render(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete);
    }
}
