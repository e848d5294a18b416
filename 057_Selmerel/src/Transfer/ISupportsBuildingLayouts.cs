using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface extended by actions that support building layout using a user-selected method. For instance GenAI action
    /// </summary>
    public interface ISupportsBuildingLayouts
    {
        /// <summary>
        /// Modes are flags, so this may allow several methods at once.
        /// </summary>
        LayoutBuildingModes SupportedLayoutBuildingModes { get; }

        /// <summary>
        /// Mode may combine flags; see LayoutBuildingModes for how they are tried.
        /// </summary>
        void BuildLayout(IFlowContext context, LayoutBuildingModes mode);

        /// <summary>
        /// Async form of BuildLayout, same mode rules.
        /// </summary>
        Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode);
    }
}
