using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Core;

namespace Selmerel.UserInterface.WrapperContainers.Commands
{
    /// <summary>
    /// wrapper for ExpanderCommand for other kind of UI
    /// </summary>
    public class UiBarExpanderButtonCommand : UiBarCommand, ISelmerelBarExpanderButtonCommand, ISelmerelCompositeCommand
    {
        /// <summary>
        /// Level 1 constructor
        /// </summary>
        public UiBarExpanderButtonCommand(string category, string name, string text, int imageIndex)
            : base(SelmerelCommandType.ExpanderButton, category, name, text, imageIndex)
        {

        }

        /// <summary>
        /// Level 2 and 3 constructor
        /// </summary>
        public UiBarExpanderButtonCommand(string category, string name, string text, int imageIndex, bool enabled)
            : base(SelmerelCommandType.ExpanderButton, category, name, text, imageIndex)
        {
        }

        /// <summary>
        /// Constrcutor with command interface as parameter
        /// </summary>
        /// <param name="command"></param>
        public UiBarExpanderButtonCommand(ICommand command) : base(SelmerelCommandType.ExpanderButton, command)
        {
        }

        /// <summary>
        /// Does not support concatenation
        /// </summary>
        /// <param name="fullName"></param>
        public UiBarExpanderButtonCommand(string fullName) : base(SelmerelCommandType.ExpanderButton, fullName)
        {
        }

        /// <summary>
        /// wrapper for CommandLinks property for other kind of UI
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks => ((ISelmerelBarExpanderButtonCommand)Wrapper).CommandLinks;

        /// <summary>
        /// wrapper for population property for other kind of UI
        /// </summary>
        public SelmerelBarExpanderButtonCommandPopulationStyle PopulationStyle
        {
            get => ((ISelmerelBarExpanderButtonCommand)Wrapper).PopulationStyle;
            set => ((ISelmerelBarExpanderButtonCommand)Wrapper).PopulationStyle = value;
        }

        /// <summary>
        /// wrapper for Active property for other kind of UI
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// wrapper for adding Link property for other kind of UI
        /// </summary>
        public void AddLink(ISelmerelBarCommandLink item)
        {
            CommandLinks.Add(item);
        }
    }
}
