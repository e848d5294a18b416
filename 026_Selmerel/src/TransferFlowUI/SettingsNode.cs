/*
 * Settings node with an image chosen by the caller and a remembered expansion flag.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;

namespace Selmerel.TransferFlowUI
{
    public class SettingsNode : BaseNode
    {
        public SettingsNode(string name, string imageKey)
            : base(name)
        {
            ImageKey = imageKey;
        }

        /// <summary>
        /// This starts as true, so HandleExpand expands the node until the flag is cleared; false
        /// leaves the node as it is instead of collapsing it.
        /// </summary>
        public bool ExpandedState { get; set; } = true;

        public void HandleExpand()
        {
            if (ExpandedState)
            {
                Expand();
            }
        }
    }
}
