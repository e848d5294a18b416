using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    /// <summary>
    /// Interface to be implemented by REST_Flows PlotItem classes
    /// </summary>
    public interface IChainItemVerifier
    {
        /// <summary>
        /// A convenience function that calls all other verify functions
        /// </summary>
        void Verify();

        /// <summary>
        /// The verify steps can also be called one at a time.
        /// </summary>
        void VerifyProperties();
        /// <summary>
        /// Both parameters default to null, so they can be called without a specific item or
        /// action.
        /// </summary>
        void VerifyLayout(DataflowItemDataWithLayout itemData = null);
        void VerifyMaps(string actionName = null);
    }
}
