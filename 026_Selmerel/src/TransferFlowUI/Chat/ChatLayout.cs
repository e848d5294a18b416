/*
 * Defines the chat toolbar and menu commands that act on an AgentChatControlWPF passed to each
 * constructor. The abstract base puts every command in the "Chat" category, gives it a placeholder
 * icon and makes it asynchronous by default. Each subclass then sets its own descriptor and icons,
 * and may switch to synchronous mode. Enabled overrides combine server connection, login and chat
 * state. Perform methods show a login prompt and return early when no user is logged in, except
 * the visibility toggle, which only flips a flag on the control and has no login check.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.TransferFlowUI.Chat;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Chat
{
    /// <summary>
    /// Base for chat commands. It holds the chat control and sets defaults that subclasses override
    /// in their own constructors, which run after this one.
    /// </summary>
    public abstract class AgentChatCommandBase : CommandBaseWPF
    {
        protected AgentChatCommandBase(AgentChatControlWPF agentChatControl)
        {
            //Do not use dependency properties in constructor
            Category = "Chat";
            // The missing-icon image is the starting toolbar and menu icon, so a command that
            // never assigns its own image still shows something.
            ImageSource missingIconImage = WindowsControls.IconManager.MissingIconImage;
            object obj = missingIconImage;
            ToolbarImage = missingIconImage;
            MenuImage = obj;
            AgentChatControl = agentChatControl;
            // With IsAsync true, PerformAsync is the entry point. AgentChatHistory and
            // ToggleProgressMessageVisibility set it back to false and override Perform instead.
            IsAsync = true;
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced. Only EndAgentChat checks it for
        /// null before use.
        /// </summary>
        protected AgentChatControlWPF AgentChatControl { get; }
    }

    public class CreateStatelessAgentChat : AgentChatCommandBase
    {
        public CreateStatelessAgentChat(AgentChatControlWPF chatControl)
            : base(chatControl)
        {
            Descriptor = Localizable.Commands.StatelesssAgentChatCreateCommand;
            ImageSource image = WindowsControls.IconManager.GetImage(global::Selmerel.Localization.Localizable.Images.CreateNewChat);
            ImageSource imageSource = image;
            this.MenuImage = image;
            this.ToolbarImage = imageSource;
        }


        protected override async Task PerformAsync()
        {
            // Without a logged-in user, the command shows an informational message and returns
            // without doing anything else.
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }
            
        }

    }

    public class EndAgentChat : AgentChatCommandBase
    {
        public EndAgentChat(AgentChatControlWPF agentChatControl)
            : base(agentChatControl)
        {
            Descriptor = Localizable.Commands.ChatEndCommand;
            ImageSource image = WindowsControls.IconManager.GetImage(global::Selmerel.Localization.Localizable.Images.StopChat);
            ImageSource imageSource = image;
            this.MenuImage = image;
            this.ToolbarImage = imageSource;
        }

        /// <summary>
        /// True only when all of these hold: base.Enabled is true, the control exists, it has a
        /// current chat, that chat's AgentType is StatelessAgentChat, and the server is connected.
        /// The negated OR chain means any one failing condition disables the command.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return !(!base.Enabled
                    || AgentChatControl == null
                    || AgentChatControl.CurrentChat == null
                    || AgentChatControl.CurrentChat.AgentType != AiAgentType.StatelessAgentChat
                    || !JaldaLinContext.IsServerConnected);
            }
        }


        /// <summary>
        /// Re-checks login at run time, because Enabled does not test IsUserLoggedIn.
        /// </summary>
        protected override async Task PerformAsync()
        {
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }

            // Awaiting EndChat means the command's task completes only after the control has
            // finished ending the chat.
            await AgentChatControl.EndChat();
        }
    }

    public class SelectStatelessAgentFlow : AgentChatCommandBase
    {
        public SelectStatelessAgentFlow(AgentChatControlWPF chatControl)
            : base(chatControl)
        {
            Descriptor = Localizable.Commands.ChatCreateCommand;
            ImageSource image = WindowsControls.IconManager.GetImage(global::Selmerel.Localization.Localizable.Images.CreateNewChat);
            ImageSource imageSource = image;
            this.MenuImage = image;
            this.ToolbarImage = imageSource;

            // The combo box receives this command in its constructor, and its SelectedIndexChanged
            // event is routed to the handler below.
            StatelessAgentFlowsComboBox = new StatelessAgentFlowsComboBox(this);
            StatelessAgentFlowsComboBox.SelectedIndexChanged += _ComboBox_ControlValueChanged;
        }

        public StatelessAgentFlowsComboBox StatelessAgentFlowsComboBox { get; }


        private void _ComboBox_ControlValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A null selection casts to null without error. A selected item of any other type
                // throws InvalidCastException, which the catch shows as an error box.
                var selectedItem = (DeployedFlowItem)StatelessAgentFlowsComboBox.SelectedItem;
  

            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        

        protected override async Task PerformAsync()
        {      
        }
    }


    /// <summary>
    /// to select or set chat history
    /// </summary>
    public class AgentChatHistory : AgentChatCommandBase
    {
        public AgentChatHistory(AgentChatControlWPF agentChatControl)
            : base(agentChatControl)
        {
            Descriptor = Localizable.Commands.ChatHistoryCommand;
            ImageSource image = WindowsControls.IconManager.GetImage(global::Selmerel.Localization.Localizable.Images.ChatHistory);
            ImageSource imageSource = image;
            this.MenuImage = image;
            this.ToolbarImage = imageSource;
            // Runs synchronously, so Perform rather than PerformAsync is invoked.
            IsAsync = false;
        }


        /// <summary>
        /// Depends only on the server connection. It does not consult base.Enabled or check whether
        /// the control is null.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return JaldaLinContext.IsServerConnected;
            }
        }

        protected override void Perform()
        {
            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }

            AgentChatControl.ChatHistory();
        }
    }

    public class ToggleProgressMessageVisibility : AgentChatCommandBase
    {
        public ToggleProgressMessageVisibility(AgentChatControlWPF chatControl)
            : base(chatControl)
        {
            Descriptor = Localizable.Commands.ShowProgressMessageCommand;

            ImageSource image = WindowsControls.IconManager.GetImage(Localizable.Images.ShowTrace);
            ToolbarImage = image;
            MenuImage = image;

            IsAsync = false;
        }

        public override bool Enabled
        {
            get
            {
                // The null-conditional access combined with == true treats a missing control as
                // disabled rather than throwing.
                return base.Enabled && AgentChatControl?.CanToggleProgressMessageVisibility == true && JaldaLinContext.IsServerConnected;
            }
        }

        protected override void Perform()
        {
            // Inverts the control's current setting. The displayed text and icon follow only when
            // ResetIconDescriptionOnDemand is called.
            AgentChatControl.ShowProgressMessage = !AgentChatControl.ShowProgressMessage;
        }

        /// <summary>
        /// Brings the descriptor and toolbar image in line with the current ShowProgressMessage
        /// value. MenuImage is not updated here.
        /// </summary>
        public override void ResetIconDescriptionOnDemand()
        {
            Descriptor = GetDescriptor();
            ToolbarImage = WindowsControls.IconManager.GetImage(GetImageKey());
        }
        
        /// <summary>
        /// While messages are hidden it returns the "enable" icon key; while they are shown it
        /// returns the "remove" key, so the icon reflects the action a click would take.
        /// </summary>
        private string GetImageKey()
        {   
            if(!AgentChatControl.ShowProgressMessage)
            {
                return Localizable.Images.CachingForAllEnable;
            }
            return Localizable.Images.CachingForAllRemove;
        }

        /// <summary>
        /// Same rule as the icon: hidden messages give the Show command text, and visible messages
        /// give the Hide text.
        /// </summary>
        private LocalizableCommand GetDescriptor()
        {
            if (!AgentChatControl.ShowProgressMessage)
            {
                return Localizable.Commands.ShowProgressMessageCommand;
            }
            return Localizable.Commands.HideProgressMessageCommand;
        }
    }
}
