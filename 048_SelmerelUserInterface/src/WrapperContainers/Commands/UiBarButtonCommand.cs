using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WrapperContainers.Commands
{
    /// <summary>
    /// wrapping class for bar button command but it can be used for for other type of button UI
    /// </summary>
    public class UiBarButtonCommand : UiBarCommand, ISelmerelBarButtonCommand, ISelmerelBarCheckableCommand
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public UiBarButtonCommand(string category, string name, string text, int imageIndex) : base(SelmerelCommandType.Button, category, name, text, imageIndex)
        {
            ((ISelmerelBarButtonCommand)Wrapper).Click += OnClick;
        }

        /// <summary>
        /// Constructor that takes a value indicating whether the command can be checked and/or should be checked.
        /// </summary>
        /// <param name="category">Category of the command</param>
        /// <param name="name">Name of the command</param>
        /// <param name="text">Text used to display the command in a UI</param>
        /// <param name="imageIndex">Index of the image resource used for this commmand in the CommandSet's <see cref="ISelmerelBarCommandSet.StaticCommandImageList"/> and/or <see cref="ISelmerelBarCommandSet.ActiveCommandImageList"/></param>
        public UiBarButtonCommand(string category, string name, string text, int imageIndex, bool enabled, bool checkable, bool isChecked) : base(SelmerelCommandType.Button, category, name, text, imageIndex)
        {
            ((ISelmerelBarButtonCommand)Wrapper).Click += OnClick;
            Enabled = enabled;
            Checkable = checkable;
            Checked = isChecked;
        }

        /// <summary>
        /// Constrcutor with command interface as parameter
        /// </summary>
        /// <param name="command"></param>
        public UiBarButtonCommand(ICommand command) : base(SelmerelCommandType.Button, command)
        {
            ((ISelmerelBarButtonCommand)Wrapper).Click += OnClick;
        }

        /// <summary>
        /// wrapper for CheckableProperty for other kind of UI
        /// </summary>
        public bool Checkable
        {
            get => ((ISelmerelBarCheckableCommand)Wrapper).Checkable;
            set => ((ISelmerelBarCheckableCommand)Wrapper).Checkable = value;
        }

        /// <summary>
        /// wrapper for CheckedProperty for other kind of UI
        /// </summary>
        public bool Checked
        {
            get => ((ISelmerelBarCheckableCommand)Wrapper).Checked;
            set => ((ISelmerelBarCheckableCommand)Wrapper).Checked = value;
        }

        /// <summary>
        /// wrapper for CheckedGroupName for other kind of UI
        /// </summary>
        public string CheckGroupName
        {
            get => ((ISelmerelBarCheckableCommand)Wrapper).CheckGroupName;
            set => ((ISelmerelBarCheckableCommand)Wrapper).CheckGroupName = value;
        }

        /// <summary>
        /// On click event
        /// </summary>
        public event EventHandler<SelmerelBarCommandLinkEventArgs> Click;

        private void OnClick(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            Click?.Invoke(sender, e);
        }
    }
}
