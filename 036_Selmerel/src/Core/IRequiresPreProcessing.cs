namespace Selmerel.Core
{
    /// <summary>
    /// This interface is used to provide identification whether a parsing strategy requires preprocessing
    /// </summary>
    public interface IRequiresPreProcessing
    {
        bool RequiresPreProcessing { get; }
    }
}
