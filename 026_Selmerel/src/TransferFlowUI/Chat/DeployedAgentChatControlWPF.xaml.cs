/*
 * Hosts the chat pane for conversations with deployed AI agents: a searchable history list, a
 * message pane rebuilt from the current chat, and live updates pushed by the shared chat client.
 * The constructor applies the theme, builds the toolbar, subscribes to the client's events and
 * fills the history, while Loaded and a history selection choose which chat becomes CurrentChat,
 * and every change of CurrentChat clears the pane and replays its messages. A sent message is
 * shown locally, the input is locked, and the message goes to the server as an AiAgentMessage.
 * Replies arrive through OnMessageLoaded, are moved onto the UI thread, filtered by message id,
 * and either added whole or assembled from Start, Streaming and End chunks. Whether input is
 * allowed lives in the current chat's Enable and Disable state and is copied onto the send button
 * and input box by ToggleChatInputState.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.BaseControls;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Diagnostics.CodeAnalysis;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ConversationalUI;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using System.Collections.ObjectModel;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI.Chat
{
    public partial class DeployedAgentChatControlWPF : BaseUserControlWPF, IDisposable
    {
        #region Fields

        /// <summary>
        /// Created once in InitializeChatClient from the MessageSource names; every displayed
        /// message picks one of the two by its source, and the user author is also set as the chat
        /// control's current author.
        /// </summary>
        private Author? _userAuthor;
        private Author? _agentAuthor;

        /// <summary>
        /// Taken from the IDE manager at construction and kept for the control's lifetime; it
        /// supplies the chat list, chat lookups, selection, deletion, title updates and the two
        /// load events that Dispose unsubscribes.
        /// </summary>
        private readonly IChatClient _aiChatClient;
        private IAiChatWindow? _currentChat;
        /// <summary>
        /// Ticks every 100 ms from construction until Dispose, and each tick asks the IDE manager
        /// to refresh which toolbar commands are enabled.
        /// </summary>
        private readonly DispatcherTimer _chatToolbarTimer;
        /// <summary>
        /// The message currently being assembled from streamed chunks: set on Start, extended on
        /// Streaming and End, cleared on End, before each send and when a send fails.
        /// </summary>
        private TextMessage? _currentStreamingMessage;
        /// <summary>
        /// Date of the last time break added; null means the next message gets a break, which is
        /// why ResetAndPopulate clears it before replaying a chat.
        /// </summary>
        private DateTime? _lastDate;
        private bool _isDisposed;
        private bool _IsEndChatEnable;
        /// <summary>
        /// Latched to true once the Python environment's completion task is seen completed, either
        /// at construction or by the polling timer.
        /// </summary>
        private bool _isPythonEnvironmentReady;
        /// <summary>
        /// Exists only while WaitForPythonEnvironmentCompletion is waiting; the tick that sees
        /// completion stops and drops it.
        /// </summary>
        private DispatcherTimer? _pythonEnvironmentPollingTimer;
        private bool _ShowProgressMessage;
        private ChatProgressMessage? _progressMsg;
        /// <summary>
        /// Ids of messages already shown for the current chat, filled during replay and by incoming
        /// messages and cleared on every reset; a repeated id is dropped only for non-streamed
        /// messages.
        /// </summary>
        private readonly HashSet<Guid> _processedMessageIds = [];
        /// <summary>
        /// Watermark and placeholder texts; which one shows depends on whether a chat exists, has
        /// messages, has ended, is being created or is waiting for the Python environment.
        /// </summary>
        private readonly string _defaultMessageInputBoxPlaceHolder = "Type a message...    (Use Ctrl+Enter for new line)";
        private readonly string _endChatPlaceHolder = "Chat Ended";
        private readonly string _noMessagePlaceholderMessage = "The AI Agent is ready. Type your message below to start the conversation.";
        private readonly string _noMessagePlaceholderDefaultMessage = "No conversation yet. Use the Agent dropdown and 'Create New Chat' button to begin chatting with the Agent.";
        private readonly string _startChatInProgressMessage = "Initializing the agent. Please wait...";
        private readonly string _pythonEnvironmentSetupMessage = "Ai Agent is being set up for first time use.\n\t This may take a while...";
        private readonly string _pythonEnvironmentSetupCompleteMessage = "Python Environment setup completed.";
        private readonly string _noMessageYet = "No Messages yet";

        #endregion

        #region Properties

        /// <summary>
        /// Chats holds every deployed-agent chat in the history and FilteredChats the subset
        /// matching the search box; reload, insert and delete update both so the filtered view
        /// stays a subset.
        /// </summary>
        public ObservableCollection<ChatItem> Chats { get; } = [];
        public ObservableCollection<ChatItem> FilteredChats { get; } = [];

        /// <summary>
        /// Setting this flag also calls SetChatIndicator, so it enables or disables the current
        /// chat's input, not only the End Chat command; after a successful EndChat it becomes false
        /// and the watermark switches to the ended text.
        /// </summary>
        public bool IsEndChatEnable
        {
            get => _IsEndChatEnable;
            set
            {
                _IsEndChatEnable = value;
                SetChatIndicator();
            }
        }

        /// <summary>
        /// False while the typing indicator is visible, which this control turns on when a message
        /// is sent or a progress message is shown and off when a reply, an input request or a
        /// session end arrives.
        /// </summary>
        public bool CanToggleProgressMessageVisibility => ChatBot.TypingIndicatorVisibility != Visibility.Visible;
        
        /// <summary>
        /// Changing this redraws the toolbar images and rebuilds the whole pane, so stored Progress
        /// messages appear or disappear on replay through HandleProgressMessage.
        /// </summary>
        public bool ShowProgressMessage
        {
            get => _ShowProgressMessage;
            set
            {
                _ShowProgressMessage = value;
                IdeManager.Instance.ResetImage(_toolBar!.CommandLinks);
                ResetAndPopulate();
            }
        }

        /// <summary>
        /// Set by CreateNewChat for its whole run and reset in its finally block, so it also
        /// returns to false after validation failures and errors.
        /// </summary>
        public bool CreateNewChatInProgress { get; set; }
        public DeployedFlowItem SelectedItem { get; set; }
        /// <summary>
        /// Read from the user context on every access and stamped onto each outgoing message.
        /// </summary>
        private string _userId => JaldaLinContext.UserContext.ToUser().UserName;

        public IAiChatWindow? CurrentChat
        {
            get => _currentChat;
            // Assigning the same chat does nothing; any other value, including null, clears the
            // pane and replays the new chat's messages or shows a placeholder.
            set
            {
                if (_currentChat == value)
                    return;

                _currentChat = value;

                ResetAndPopulate();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because the later steps use named elements;
        /// DataContext is this control so bindings reach Chats, FilteredChats and the flags.
        /// InitializeChatClient fills the history and selects its first item, but the
        /// SelectionChanged handler this code attaches is only added in Loaded, so that selection
        /// loads no chat yet.
        /// </summary>
        public DeployedAgentChatControlWPF()
        {
            InitializeComponent();
            SetupChatTheme();
            _aiChatClient = IdeManager.Instance.AiClient.ChatClient;

            _chatToolbarTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
            DataContext = this;

            SetupEventHandlers();
            SetupToolbar();
            InitializeChatClient();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// After the theme is reapplied, the input state is restored at Loaded priority so it runs
        /// after the queued layout work and can find the template's send button and input box
        /// again.
        /// </summary>
        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            SetupChatTheme();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ToggleChatInputState();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Applies only to the chat control: the dark IDE scheme gets one Telerik theme and every
        /// other scheme gets the other.
        /// </summary>
        private void SetupChatTheme()
        {
            if (IdeForm.VisualColorSchemaType == VisualThemes.DarkMode)
            {
                Telerik.Windows.Controls.StyleManager.SetTheme(ChatBot, new Telerik.Windows.Controls.Expression_DarkTheme());
            }
            else
            {
                Telerik.Windows.Controls.StyleManager.SetTheme(ChatBot, new Telerik.Windows.Controls.VisualStudio2013Theme());
            }
        }

        /// <summary>
        /// The toolbar timer starts here and keeps ticking even while the control is unloaded; only
        /// Dispose stops it.
        /// </summary>
        private void SetupEventHandlers()
        {
            Loaded += ChatBotControl_Loaded;
            Unloaded += ChatBotControl_Unloaded;
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            _chatToolbarTimer.Tick += ChatToolbarTimerTick;
            _chatToolbarTimer.Start();
        }

        /// <summary>
        /// The IDE's bar manager is assigned before the builder fills the command links; the
        /// builder receives this control so its commands can act on it.
        /// </summary>
        private void SetupToolbar()
        {
            var ideManager = IdeManager.Instance;
            var toolbarBuilder = new DeployedAgentChatToolbarBuilder(this);

            _toolBar!.BarManager = ideManager.BarManager;
            toolbarBuilder.Build(_toolBar.CommandLinks);
        }

        /// <summary>
        /// The Python readiness check yields true only when the manager, its completion source and
        /// task all exist and the task has completed; any null in that chain gives false.
        /// </summary>
        private void InitializeChatClient()
        {
            _userAuthor = new Author(MessageSource.User.ToString());
            _agentAuthor = new Author(MessageSource.Agent.ToString());
            ChatBot.CurrentAuthor = _userAuthor;
            _aiChatClient.OnChatsLoaded += OnChatsLoaded;
            _aiChatClient.OnMessageLoaded += OnMessageLoaded;
            _isPythonEnvironmentReady = JaldaLinContext.PythonEnvironmentManager?.CompletionSource?.Task?.IsCompleted == true;
            UpdateChatHistoryAndCurrentChat();
        }

        /// <summary>
        /// Brings the insights window forward only when the selected document is an AI flow
        /// document and at least one of the three AI modules is licensed; with no license manager
        /// each check is false and nothing happens.
        /// </summary>
        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf &&
                (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true))
            {
                IdeManager.Instance.ActivateDockableWindow("SelmerelInsights");
            }
        }

        private void ChatToolbarTimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(_toolBar!.CommandLinks);
        }

        /// <summary>
        /// Handlers are removed before being added so repeated Loaded events leave one subscription
        /// each. Setting CurrentChat to null clears any previous chat; when the client has no
        /// deployed-agent chat the second null assignment is skipped by the setter's equality
        /// check, so ResetAndPopulate is called directly to show the placeholder.
        /// </summary>
        private void ChatBotControl_Loaded(object sender, RoutedEventArgs e)
        {
            ChatBot.SendMessage -= ChatBot_MessageSent;
            ChatBot.SendMessage += ChatBot_MessageSent;

            ChatBot.MessageListItems.Clear();
            ChatBot.MessageGroups.Clear();
            ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
            CurrentChat = null;
            ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;
            ChatListView.SelectionChanged += ChatHistoryListView_SelectionChanged;

            if (CurrentChat == null)
            {
                //Get the default agentchat
                CurrentChat = _aiChatClient.Chats.FirstOrDefault(x => x.IsDeployedAgentChat);
            }

            if (CurrentChat == null)
            {
                //Add placeholder message.
                ResetAndPopulate();
            }
        }

        /// <summary>
        /// Only the two UI handlers are detached here; the chat client events, the IDE event and
        /// the toolbar timer stay active until Dispose.
        /// </summary>
        private void ChatBotControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ChatBot.SendMessage -= ChatBot_MessageSent;
            ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;
        }

        /// <summary>
        /// An async void event handler, so every failure is caught and shown rather than escaping
        /// onto the dispatcher. If GetChat returns null, only the watermark changes.
        /// </summary>
        private async void ChatHistoryListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ChatListView.SelectedItem is ChatItem selectedChat)
                {
                    ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
                    if (await _aiChatClient.GetChat(selectedChat.ChatId) is { } currentChat)
                    {
                        CurrentChat = currentChat;
                        _aiChatClient.SelectChat(currentChat.ChatId, currentChat.IsDeployedAgentChat);

                        // Session info decides End Chat: stateless agents and sessions without a
                        // job id cannot be ended.
                        var response = await ServerAsync.GetAiSessionInfoBySessionId(currentChat.SessionId);
                        // With a null response or result, AgentType is null and differs from
                        // Stateless, but the job id is also null, so the else branch disables End
                        // Chat.
                        if (response?.Result?.AgentType != AiAgentType.Stateless && response?.Result?.AiAgentJobId != null)
                        {
                            JobStatus? jobStatus;

                            try
                            {
                                jobStatus = await ServerAsync.GetJobStatusAsync(response.Result.AiAgentJobId.Value);
                            }
                            catch
                            {
                                jobStatus = JobStatus.Unknown;
                            }

                            // End Chat is enabled only while the job is in one of the four waiting
                            // or running states. A failed status lookup maps to Unknown and so
                            // disables it.
                            IsEndChatEnable = jobStatus is (JobStatus.Running or JobStatus.WaitingInQueue or JobStatus.ResourcesUnavailable or JobStatus.WaitingOnResource);
                        }
                        else
                        {
                            IsEndChatEnable = false;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                InfoBoxWPF.ShowError(exp);
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            ChatHistoryPopup!.IsOpen = false;
        }

        /// <summary>
        /// Non-text messages and sends without a current chat return without marking the event
        /// handled; a logged-out user gets a prompt and nothing is sent. Otherwise the user's text
        /// is shown here, the chat is locked and the typing indicator shown until a reply, input
        /// request or session end unlocks it.
        /// </summary>
        private async void ChatBot_MessageSent(object? sender, SendMessageEventArgs e)
        {
            try
            {
                if (e.Message is not TextMessage message || CurrentChat == null)
                    return;

                if (!JaldaLinContext.IsUserLoggedIn)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                    return;
                }

                e.Handled = true;
                AddUserMessageWithTimeBreak(message.Text);

                _currentStreamingMessage = null;
                ChatBot.TypingIndicatorVisibility = Visibility.Visible;

                CurrentChat.Disable();
                ToggleChatInputState();
                NoMessagesPlaceholder.Visibility = Visibility.Collapsed;

                // Returns null only without a current chat, which was already ruled out above.
                var messageToSend = CreateNewAiAgentMessage(message.Text);

                if (messageToSend == null)
                    return;

                // Not awaited; replies come back later through OnMessageLoaded.
                _aiChatClient.SendMessageToServer(messageToSend);

                // Only chats still carrying the default description, compared case-insensitively,
                // get a generated title from the first message sent.
                if (CurrentChat.Description?.ToLower() == "new chat")
                {
                    await UpdateChatTitle(message.Text);
                }
            }
            catch (Exception exception)
            {
                ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
                _currentStreamingMessage = null;
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Mirrors the End Chat flag onto the chat's own enabled state, then refreshes the
        /// watermark and the send button and input box; without a current chat nothing changes.
        /// </summary>
        private void SetChatIndicator()
        {
            if (CurrentChat == null)
            {
                return;
            }

            if (_IsEndChatEnable)
            {
                CurrentChat.Enable();
            }
            else
            {
                CurrentChat.Disable();
            }

            SetInputBoxWatermarkContent();
            ToggleChatInputState();
        }

        /// <summary>
        /// Uses local time, the same clock the time breaks compare against.
        /// </summary>
        private void AddUserMessageWithTimeBreak(string messageText)
        {
            DateTime messageTime = DateTime.Now;
            AddTimeBreakIfNeeded(messageTime);
            var userMessage = new CustomTextMessage(_userAuthor!, messageText, messageTime, AiMessageType.Prompt, isSelected: false);

            ChatBot.AddMessage(userMessage);
        }

        private void OnChatsLoaded()
        {
            UpdateChatHistoryAndCurrentChat();
        }

        /// <summary>
        /// The client may raise this from another thread; Invoke runs the processing on the UI
        /// thread and blocks the caller until it finishes.
        /// </summary>
        private void OnMessageLoaded(AiAgentMessage aiAgentMessage)
        {
            // Ensure UI updates are performed on the main thread
            Application.Current.Dispatcher.Invoke(() =>
            {
                ProcessMessageByState(aiAgentMessage);
            });
        }

        /// <summary>
        /// Case-insensitive substring match on the title; an empty search shows every chat, while
        /// chats with no title match only an empty search.
        /// </summary>
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = SearchBox.Text.ToLower();
            FilteredChats.Clear();

            foreach (var chat in Chats.Where(c => string.IsNullOrEmpty(searchText) || c.Title?.ToLower().Contains(searchText) == true))
            {
                FilteredChats.Add(chat);
            }
        }

        /// <summary>
        /// Enter saves the edited title; Escape leaves edit mode without calling the save here.
        /// </summary>
        private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is not TextBox textBox || textBox.DataContext is not ChatItem chatItem) return;

            if (e.Key == Key.Enter)
            {
                SaveChatTitle(chatItem);
            }
            else if (e.Key == Key.Escape)
            {
                chatItem.IsEditing = false;
            }
        }


        /// <summary>
        /// Losing focus also saves, so clicking away commits an edit.
        /// </summary>
        private void EditTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.DataContext is ChatItem chatItem)
            {
                SaveChatTitle(chatItem);
            }
        }

        /// <summary>
        /// Modifiers must be exactly Control. Ctrl+A selects all messages except while the input
        /// box has focus, so select-all there still acts on the typed text. Ctrl+C copies messages
        /// when focus is outside any TextBox or when some message is selected, and Escape always
        /// clears the selection; only these cases are marked handled.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            static bool Execute(Action action)
            {
                action();
                return true;
            }

            var isCtrl = Keyboard.Modifiers == ModifierKeys.Control;
            var handled = e.Key switch
            {
                Key.A when isCtrl && !IsInputBoxFocused() => Execute(SelectAllMessages),
                Key.C when isCtrl && (!IsTextBoxFocused() || HasSelectedMessages()) => Execute(CopySelectedMessages),
                Key.Escape => Execute(ClearMessageSelection),
                _ => false
            };

            if (handled)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A Ctrl+click on a selectable message flips its selection and stops the click from going
        /// further.
        /// </summary>
        private void MessageGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Control)
                return;

            if (sender is FrameworkElement element &&
                TryGetSelectableMessage(element.DataContext, out var messageTextMessage, out var isSelected))
            {
                SetMessageSelection(messageTextMessage!, !isSelected);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A plain click anywhere that is not on a message clears the selection; Ctrl clicks are
        /// left to the message grid handler.
        /// </summary>
        private void ChatBot_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
                return;

            var originalSource = e.OriginalSource as DependencyObject;
            if (!IsClickOnMessage(originalSource))
            {
                ClearMessageSelection();
            }
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element, stopping at the chat control, and
        /// reports whether any element on the way has a selectable message as its data.
        /// </summary>
        private bool IsClickOnMessage(DependencyObject? clickedElement)
        {
            if (clickedElement == null)
                return false;

            var current = clickedElement;
            while (current != null && current != ChatBot)
            {
                if (current is FrameworkElement element && 
                    (element.DataContext is CustomTextMessage || element.DataContext is ChatProgressMessage))
                {
                    return true;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            return false;
        }

        /// <summary>
        /// Stops at the first selected message found in any group.
        /// </summary>
        private bool HasSelectedMessages()
        {
            if (ChatBot?.MessageGroups == null)
                return false;

            foreach (var group in ChatBot.MessageGroups)
            {
                foreach (var inlineViewModel in group.Messages)
                {
                    var messageToProcess = inlineViewModel.Message;
                    
                    if (TryGetSelectableMessage(messageToProcess, out _, out var isSelected) && isSelected)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the input box by its template part name; false when the template is not applied
        /// or the part is missing.
        /// </summary>
        private bool IsInputBoxFocused()
        {
            if (ChatBot?.Template == null)
                return false;

            var inputBox = ChatBot.Template.FindName("PART_InputBox", ChatBot) as Telerik.Windows.Controls.RadWatermarkTextBox;
            return inputBox?.IsFocused == true || inputBox?.IsKeyboardFocusWithin == true;
        }

        /// <summary>
        /// True when the focused element or any visual ancestor is a TextBox.
        /// </summary>
        private bool IsTextBoxFocused()
        {
            var focusedElement = Keyboard.FocusedElement as DependencyObject;
            while (focusedElement != null)
            {
                if (focusedElement is TextBox)
                    return true;

                focusedElement = VisualTreeHelper.GetParent(focusedElement);
            }
            return false;
        }

        private void SelectAllMessages()
        {
            ForEachMessage((msg, _) => SetMessageSelection(msg, true));
        }

        private void ClearMessageSelection()
        {
            ForEachMessage((msg, _) => SetMessageSelection(msg, false));
        }

        /// <summary>
        /// Selected messages are copied in CreationDate order, each as a header with the timestamp,
        /// author name or Unknown and a type label, then the text and a blank line. A progress
        /// message from the agent gets a header ending in Agent [Progress]:, a user prompt none.
        /// The trailing blank line is trimmed, and the selection is cleared only when the copy
        /// succeeds.
        /// </summary>
        private void CopySelectedMessages()
        {
            var selectedMessages = new List<TextMessage>();
            ForEachMessage((msg, isSelected) =>
            {
                if (isSelected)
                    selectedMessages.Add(msg);
            });

            if (!selectedMessages.Any())
                return;

            var clipboardText = new StringBuilder();
            foreach (var message in selectedMessages.OrderBy(m => m.CreationDate))
            {
                var messageTypeLabel = GetMessageTypeLabel(message);
                clipboardText.AppendLine($"[{message.CreationDate:yyyy-MM-dd HH:mm:ss}] {message.Author?.Name ?? "Unknown"}{messageTypeLabel}:");
                clipboardText.AppendLine(message.Text);
                clipboardText.AppendLine();
            }

            try
            {
                Clipboard.SetText(clipboardText.ToString().TrimEnd());
                ClearMessageSelection();
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError($"Failed to copy to clipboard: {ex.Message}");
            }
        }

        /// <summary>
        /// Visits only the two selectable message kinds in every group; time breaks and other items
        /// are skipped.
        /// </summary>
        private void ForEachMessage(Action<TextMessage, bool> action)
        {
            if (ChatBot?.MessageGroups == null)
                return;

            foreach (var group in ChatBot.MessageGroups)
            {
                foreach (var inlineViewModel in group.Messages)
                {
                    var messageToProcess = inlineViewModel.Message;
                    
                    if (TryGetSelectableMessage(messageToProcess, out var textMessage, out var isSelected))
                    {
                        action(textMessage!, isSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Custom text messages and progress messages are the only selectable kinds; both report
        /// their own IsSelected flag.
        /// </summary>
        private bool TryGetSelectableMessage(object? message, out TextMessage? textMessage, out bool isSelected)
        {
            if (message is CustomTextMessage reportNaviTextMessage)
            {
                textMessage = reportNaviTextMessage;
                isSelected = reportNaviTextMessage.IsSelected;
                return true;
            }
            if (message is ChatProgressMessage reportProgressMessage)
            {
                textMessage = reportProgressMessage;
                isSelected = reportProgressMessage.IsSelected;
                return true;
            }
            textMessage = null;
            isSelected = false;
            return false;
        }

        private void SetMessageSelection(TextMessage message, bool isSelected)
        {
            if (message is CustomTextMessage customTextMessage)
                customTextMessage.IsSelected = isSelected;
            else if (message is ChatProgressMessage progressMessage)
                progressMessage.IsSelected = isSelected;
        }

        /// <summary>
        /// Prompts get no label, other custom messages get their type in brackets, and progress
        /// messages are always labelled.
        /// </summary>
        private string GetMessageTypeLabel(TextMessage message)
        {
            if (message is CustomTextMessage msgNavigatorMessage && msgNavigatorMessage.AiMessageType != AiMessageType.Prompt)
                return $" [{msgNavigatorMessage.AiMessageType}]";
            if (message is ChatProgressMessage progressMessage)
                return $" [{progressMessage.AiMessageType}]";
            return string.Empty;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Without a current chat nothing happens. Only a response with no error info locks the
        /// chat and clears the End Chat flag, which also sets the ended watermark; an error
        /// response changes nothing and exceptions reach the caller.
        /// </summary>
        public async Task EndChat()
        {
            if (CurrentChat == null)
                return;

            var response = await ServerAsync.EndChatWithSessionId(CurrentChat.SessionId);
            if (response.ErrorInfo == null)
            {
                ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
                CurrentChat.Disable();
                ToggleChatInputState();
                IsEndChatEnable = false;
            }
        }


        /// <summary>
        /// Validates the selected agent, waits for the Python environment if needed, then shows the
        /// initializing placeholder. Default-agent templates create and open a chat here through
        /// CreateDefaultAgentChat; other agents only ask the server to create the chat, and nothing
        /// here opens it or uses the result. Any failure replaces the pane with an error
        /// placeholder, disables the chat and raises a toast.
        /// </summary>
        public async Task CreateNewChat()
        {
            CreateNewChatInProgress = true;
            try
            {
                if (SelectedItem == null || string.IsNullOrWhiteSpace(SelectedItem.ArtifactPath))
                {
                    InfoBoxWPF.ShowValidation("Please select a deployed agent to create a chat.");
                    return;
                }

                await ValidatePythonInitilization();

                StartChatInProgress();

                var currentServer = JaldaLinContext.Client.Servers.CurrentAsync;
                if (SelectedItem.TemplateType == AiTemplateType.DefaultAgent)
                {
                    await CreateDefaultAgentChat(SelectedItem.ArtifactPath);
                    return;
                }

                await currentServer.CreateNewDeployedAgentChat(SelectedItem.ArtifactPath, UserOptions.Instance.UsageId);
            }
            catch (Exception exception)
            {
                var message = $"An error occurred while creating the chat. Details: {exception.Message}";
                ShowNoMessagesPlaceholder(message, disableChat: true);
                ToastNotification.ShowError(exception);
            }
            finally
            {
                CreateNewChatInProgress = false;
            }
        }

        /// <summary>
        /// Cloud deployments skip the wait. Otherwise the setup placeholder is shown and the wait
        /// runs when the latched flag is false or the completion task is known to be incomplete.
        /// </summary>
        private async Task ValidatePythonInitilization()
        {
            if (JaldaLinContext.IsCloudDeployment)
                return ;

            if (!_isPythonEnvironmentReady || JaldaLinContext.PythonEnvironmentManager.CompletionSource?.Task?.IsCompleted == false)
            {
                ShowNoMessagesPlaceholder(string.Empty, disableChat: true, title: _pythonEnvironmentSetupMessage);
                
                await WaitForPythonEnvironmentCompletion();
            }
        }

        /// <summary>
        /// Polls the completion task once a second on the dispatcher; the tick that sees completion
        /// latches the flag, stops the timer, shows the completion title and releases the awaiting
        /// caller on the UI thread.
        /// </summary>
        private async Task WaitForPythonEnvironmentCompletion()
        {
            if (_isPythonEnvironmentReady)
                return;

            var tcs = new TaskCompletionSource<bool>();
            _pythonEnvironmentPollingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1000) };

            _pythonEnvironmentPollingTimer.Tick += (sender, e) =>
            {
                var isCompleted = JaldaLinContext.PythonEnvironmentManager.CompletionSource?.Task?.IsCompleted ?? false;

                if (isCompleted)
                {
                    _isPythonEnvironmentReady = true;
                    _pythonEnvironmentPollingTimer?.Stop();
                    _pythonEnvironmentPollingTimer = null;
                    ShowNoMessagesPlaceholder(string.Empty, disableChat: true, title: _pythonEnvironmentSetupCompleteMessage);
                    tcs.SetResult(true);
                }
            };

            _pythonEnvironmentPollingTimer.Start();

            await tcs.Task;
        }

        /// <summary>
        /// A response counts as a new chat only with a positive trace session id and a non-empty
        /// session id; the chat is then built locally from that session id and unlocked. Any other
        /// response leaves the pane as it was, and an empty agent path is reported through the
        /// error dialog.
        /// </summary>
        public async Task CreateDefaultAgentChat(string agentPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(agentPath))
                {
                    throw new Exception("Please select a stateless agent to create a chat.");
                }

                var response = await JaldaLinContext.Client.Servers.CurrentAsync.CreateDefaultAgentChat(agentPath, UserOptions.Instance.UsageId);

                if (response?.Result is { } chatDTO && chatDTO.TraceSessionId > 0 && chatDTO.SessionId != Guid.Empty)
                {
                    CurrentChat = new AiChatWindow(chatDTO.SessionId);
                    CurrentChat.IsDeployedAgentChat = true;
                    EnableChat();
                    ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
                }
            }
            catch (Exception exp)
            {
                InfoBoxWPF.ShowError(exp);
            }
        }

        /// <summary>
        /// Each call flips the history popup between open and closed.
        /// </summary>
        public void ChatHistory()
        {
            ChatHistoryPopup!.IsOpen = !ChatHistoryPopup.IsOpen;
        }

        /// <summary>
        /// Asks for confirmation, then picks the next selection before removing anything: the
        /// previous item, or the second item when the first is deleted. Deleting index 2 of 3
        /// selects index 1; deleting index 0 of 3 selects the former index 1. Only when the deleted
        /// chat was selected does the current chat change, becoming null when nothing is left. A
        /// failed server delete leaves both lists untouched.
        /// </summary>
        private async Task<bool> DeleteChatAsync(Guid chatId)
        {
            try
            {
                var chatToDelete = Chats.FirstOrDefault(c => c.ChatId == chatId);
                if (chatToDelete == null)
                    return false;

                if (InfoBoxWPF.ShowYesNo($"Are you sure you want to delete \"{chatToDelete.Title}\" chat?") == MessageBoxResult.No)
                    return false;

                var currentIndex = Chats.IndexOf(chatToDelete);
                var isSelectedChat = ChatListView.SelectedItem == chatToDelete;

                // Determine which chat to select after deletion
                ChatItem? nextChatToSelect = null;
                if (isSelectedChat)
                {
                    if (currentIndex > 0)
                    {
                        nextChatToSelect = Chats[currentIndex - 1];
                    }
                    else if (Chats.Count > 1)
                    {
                        nextChatToSelect = Chats[1];
                    }
                }

                // Delete the chat
                var success = await _aiChatClient.DeleteChat(chatId);
                if (success)
                {
                    Chats.Remove(chatToDelete);
                    FilteredChats.Remove(chatToDelete);

                    // Handle selection after deletion
                    if (isSelectedChat)
                    {
                        if (nextChatToSelect != null)
                        {
                            CurrentChat = await _aiChatClient.GetChat(nextChatToSelect.ChatId);
                            if (CurrentChat != null)
                                _aiChatClient.SelectChat(nextChatToSelect.ChatId, CurrentChat.IsDeployedAgentChat);
                            
                            ChatListView.SelectedItem = nextChatToSelect;
                        }
                        else if (Chats.Count > 0)
                        {
                            ChatListView.SelectedItem = Chats[0];
                            CurrentChat = await _aiChatClient.GetChat(Chats[0].ChatId);
                            if (CurrentChat != null)
                                _aiChatClient.SelectChat(Chats[0].ChatId, CurrentChat.IsDeployedAgentChat);
                        }
                        else
                        {
                            CurrentChat = null;
                        }
                    }

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing until the template parts exist and a chat is current; the send button and
        /// input box are enabled together when the chat window is not disabled, and the input box
        /// then takes focus.
        /// </summary>
        private void ToggleChatInputState()
        {
            var sendButton = ChatBot?.Template?.FindName("SendButton", ChatBot) as Telerik.Windows.Controls.RadButton;
            var inputBox = ChatBot?.Template?.FindName("PART_InputBox", ChatBot) as Telerik.Windows.Controls.RadWatermarkTextBox;
            if (sendButton == null || inputBox == null || CurrentChat == null)
                return;

            sendButton.IsEnabled = inputBox.IsEnabled = !CurrentChat.DisableChatWindow;

            if (inputBox.IsEnabled)
            {
                inputBox.Focus();
            }
        }

        /// <summary>
        /// While a chat is open, messages not marked as deployed-agent messages are ignored.
        /// HashSet.Add returns false for an id already seen, and only a non-streamed message with
        /// such an id is dropped. Chunks arriving without a started message are discarded; Start
        /// Hel, Streaming lo and End ! give one message reading Hello!.
        /// </summary>
        private void ProcessMessageByState(AiAgentMessage message)
        {
            if (CurrentChat is not null && !message.IsDeployedAgent)
            {
                return;
            }

            if (!_processedMessageIds.Add(message.MessageId) && message.StreamingState == MessageStreamingState.None)
            {
                return;
            }

            switch (message.StreamingState)
            {

                case MessageStreamingState.Start:
                    _currentStreamingMessage = CreateNewMessage(message);
                    break;
                case MessageStreamingState.Streaming:
                    if (_currentStreamingMessage != null)
                    {
                        _currentStreamingMessage.Text += message.Message;
                    }
                    break;

                case MessageStreamingState.End:
                    if (_currentStreamingMessage != null)
                    {
                        _currentStreamingMessage.Text += message.Message;
                        _currentStreamingMessage = null;
                    }
                    break;

                case MessageStreamingState.None:
                    AddMessage(message);
                    break;

            }
        }

        /// <summary>
        /// Clears the pane, the date and the seen ids, then shows the default placeholder with the
        /// control disabled when no chat is open, or the ready placeholder with input unlocked when
        /// the chat is empty. Otherwise each stored message is replayed through AddMessage, so
        /// regular messages and input requests unlock the chat and session ends lock it, and the
        /// last of these in the history decides the final state.
        /// </summary>
        private void ResetAndPopulate()
        {
            ChatBot.MessageListItems.Clear();
            ChatBot.MessageGroups.Clear();
            _lastDate = null;
            _processedMessageIds.Clear();

            if (CurrentChat == null)
            {
                ShowNoMessagesPlaceholder(_noMessagePlaceholderDefaultMessage, true);
                return;
            }

            ChatBot.IsEnabled = true;

            var messages = CurrentChat?.Messages?.ToList() ?? [];

            if (messages.Count == 0)
            {
                ShowNoMessagesPlaceholder(_noMessagePlaceholderMessage, false);
                EnableChat();
            }
            else
            {
                NoMessagesPlaceholder.Visibility = Visibility.Collapsed;
                foreach (var message in CurrentChat.Messages.ToList())
                {
                    AddMessage(message);
                    _processedMessageIds.Add(message.MessageId);
                }
            }
        }

        /// <summary>
        /// Empties the pane and disables the control behind the initializing title until a chat is
        /// opened.
        /// </summary>
        private void StartChatInProgress()
        {
            ChatBot.MessageListItems.Clear();
            ChatBot.MessageGroups.Clear();
            ShowNoMessagesPlaceholder(string.Empty, disableChat: true, title: _startChatInProgressMessage);
        }

        /// <summary>
        /// A blank title falls back to the no-messages title; disabling turns off the whole chat
        /// control and blanks the watermark, while enabling leaves the watermark as it was.
        /// </summary>
        private void ShowNoMessagesPlaceholder(string message, bool disableChat, string? title = null)
        {
            NoMessagesPlaceholder.Visibility = Visibility.Visible;
            NoMessagePlaceholderMessage.Text = message;
            NoMessageTitle.Text = string.IsNullOrWhiteSpace(title) ? _noMessageYet : title;
            ChatBot.IsEnabled = !disableChat;

            if (disableChat)
            {
                ChatBot.InputBoxWatermarkContent = string.Empty;
            }
        }

        /// <summary>
        /// Used for the first chunk of a streamed message; when the timestamp cannot be converted,
        /// the message is stamped with the current local time and gets no time break.
        /// </summary>
        private TextMessage CreateNewMessage(AiAgentMessage message)
        {
            var author = message.Source == MessageSource.User ? _userAuthor : _agentAuthor;

            if (!TryParseDateTime(message.Created, out var messageDateTime))
                return CreateSimpleMessage(author!, message.Message, message.MessageType);

            AddTimeBreakIfNeeded(messageDateTime);
            var newTextMessage = new CustomTextMessage(author!, message.Message, messageDateTime, message.MessageType, isSelected: false);
            ChatBot.AddMessage(newTextMessage);

            return newTextMessage;
        }

        private TextMessage CreateSimpleMessage(Author author, string content, AiMessageType aiMessageType)
        {
            var newTextMessage = new CustomTextMessage(author!, content, DateTime.Now, aiMessageType, isSelected: false);

            ChatBot.AddMessage(newTextMessage);

            return newTextMessage;
        }

        /// <summary>
        /// Routes by message type: progress messages show only when enabled, session end and
        /// termination lock the chat, an input request only unlocks it without adding text, and
        /// every other type is shown as a regular message.
        /// </summary>
        private void AddMessage(AiAgentMessage message)
        {
            if (CurrentChat == null)
                return;

            NoMessagesPlaceholder.Visibility = Visibility.Collapsed;

            var createdTime = message.Created;
            var author = message.Source == MessageSource.User ? _userAuthor : _agentAuthor;
            var content = message.Message;
            var messageType = message.MessageType;

            switch (messageType)
            {
                case AiMessageType.Progress:
                    HandleProgressMessage(author!, content, createdTime, messageType);
                    break;
                case AiMessageType.SessionEnded:
                case AiMessageType.SessionTerminated:
                    HandleSessionEndedMessage(author!, content, createdTime, messageType);
                    break;
                case AiMessageType.WaitingForInput:
                    EnableChat();
                    break;
                default:
                    HandleRegularMessage(author!, content, createdTime, messageType);
                    break;
            }
        }

        /// <summary>
        /// The header is the first characters of the content, at most 50 and never including the
        /// last 5, followed by three dots. A 20-character text keeps 15 characters, a 100-character
        /// text keeps 50, and a 3-character text keeps none, leaving only the dots.
        /// </summary>
        private void HandleProgressMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
        {
            if (!_ShowProgressMessage)
                return;

            ChatBot.TypingIndicatorVisibility = Visibility.Visible;

            var messageDateTime = TryParseDateTime(createdTime, out var parsedDateTime) ? parsedDateTime : DateTime.Now;
            _progressMsg = new ChatProgressMessage(author!, content, messageDateTime, messageType)
            {
                Header = content[..Math.Min(50, Math.Max(0, content.Length - 5))] + "...",
            };

            ChatBot.AddMessage(_progressMsg);
        }

        /// <summary>
        /// The caller has already checked that a chat is current; a disabled chat window shows the
        /// ended text, any other the default prompt.
        /// </summary>
        private void SetInputBoxWatermarkContent()
        {
            ChatBot.InputBoxWatermarkContent = CurrentChat!.DisableChatWindow ? _endChatPlaceHolder : _defaultMessageInputBoxPlaceHolder;
        }

        /// <summary>
        /// Both kinds lock the input, hide the typing indicator, set the ended watermark and move
        /// focus to the chat control; only an ended session also shows its text, while a
        /// termination adds nothing.
        /// </summary>
        private void HandleSessionEndedMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
        {
            if (CurrentChat == null)
                return;

            CurrentChat.Disable();
            ToggleChatInputState();
            ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
            ChatBot.InputBoxWatermarkContent = _endChatPlaceHolder;
            ChatBot.Focus();

            if (messageType == AiMessageType.SessionTerminated)
                return;

            if (TryParseDateTime(createdTime, out var messageDateTime))
            {
                AddTimeBreakIfNeeded(messageDateTime);
                ChatBot.AddMessage(new CustomTextMessage(author!, content, messageDateTime, messageType, isSelected: false));
            }
            else
            {
                CreateSimpleMessage(author, content, messageType);
            }
        }

        /// <summary>
        /// Public so callers outside this control can unlock input; without a current chat it does
        /// nothing.
        /// </summary>
        public void EnableChat()
        {
            if (CurrentChat == null)
                return;

            CurrentChat.Enable();
            ToggleChatInputState();
            ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The chat is unlocked before the content check, so even a reply with blank content ends
        /// the wait, although nothing is shown for it.
        /// </summary>
        private void HandleRegularMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
        {
            EnableChat();

            if (string.IsNullOrWhiteSpace(content))
                return;

            if (TryParseDateTime(createdTime, out var messageDateTime))
            {
                AddTimeBreakIfNeeded(messageDateTime);
                ChatBot.AddMessage(new CustomTextMessage(author!, content, messageDateTime, messageType, isSelected: false));
            }
            else
            {
                CreateSimpleMessage(author!, content, messageType);
            }
        }

        /// <summary>
        /// Converts to local time, formats with six fractional digits and parses the text back, so
        /// a successful result is the local time with the seventh fractional digit dropped; the
        /// ToLocalTime conversion treats an unspecified kind as UTC.
        /// </summary>
        private static bool TryParseDateTime(DateTime dateTime, out DateTime result)
        {
            return DateTime.TryParseExact(dateTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.ffffff"), "yyyy-MM-dd HH:mm:ss.ffffff", 
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
        }

        /// <summary>
        /// A break is added for the first message after a reset and whenever the calendar date
        /// changes; messages at 23:50 and 00:10 on the next day get one break each.
        /// </summary>
        private void AddTimeBreakIfNeeded(DateTime messageTime)
        {
            if (_lastDate.HasValue && messageTime.Date == _lastDate.Value.Date)
                return;

            var timeBreakLabel = GetDateLabel(messageTime);
            ChatBot.AddTimeBreak(timeBreakLabel);
            _lastDate = messageTime;
        }

        /// <summary>
        /// Today and Yesterday are compared with the local date; older dates show the weekday,
        /// month name and two-digit day formatted in US English.
        /// </summary>
        private string GetDateLabel(DateTime date)
        {
            if (date.Date == DateTime.Today)
                return "Today";

            if (date.Date == DateTime.Today.AddDays(-1))
                return "Yesterday";

            return date.ToString("dddd, MMMM dd", new System.Globalization.CultureInfo("en-US"));
        }

        /// <summary>
        /// Rebuilds both lists from the client's chats, keeping only deployed-agent chats in the
        /// client's order, and selects the first one. Each delete command captures its own chat id,
        /// and a failure while rebuilding is reported without rethrowing.
        /// </summary>
        private void UpdateChatHistoryAndCurrentChat()
        {
            try
            {
                Chats.Clear();
                FilteredChats.Clear();

                foreach (var chat in _aiChatClient.Chats)
                {
                    if (chat is not { IsDeployedAgentChat: true })
                        continue;

                    var chatItem = new ChatItem
                    {
                        Title = chat.Description,
                        Timestamp = GetRelativeTimeString(chat.LastUpdated),
                        ChatId = chat.ChatId
                    };
                    chatItem.DeleteCommand = new RelayCommand(async (_) => await DeleteChatAsync(chatItem.ChatId));

                    Chats.Add(chatItem);
                    FilteredChats.Add(chatItem);
                }

                if (Chats.Any())
                {
                    ChatListView.SelectedItem = Chats[0];
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Puts the new chat at the top of both lists with a fixed Today timestamp and selects it.
        /// </summary>
        private void AddNewChatToList(ChatDTO chat)
        {
            var chatItem = new ChatItem { Title = chat.Title, Timestamp = "Today", ChatId = chat.Id };
            Chats.Insert(0, chatItem);
            FilteredChats.Insert(0, chatItem);
            ChatListView.SelectedItem = chatItem;
        }

        /// <summary>
        /// Asks the server for a title generated from the user's text; the current chat is checked
        /// after the await, so the title goes to whichever chat is current when the response
        /// arrives, both in the client and in the history entry.
        /// </summary>
        private async Task UpdateChatTitle(string userMessage)
        {
            var response = await ServerAsync.GetAiGeneratedTitle(userMessage);
            if (response.HttpCode == HttpResponseCode.AOk && response.Result != null && CurrentChat != null)
            {
                var chatTitle = new ChatTitleDTO
                {
                    ChatId = CurrentChat.ChatId,
                    Title = response.Result
                };
                _aiChatClient.UpdateChatTitle(chatTitle);

                var chatItem = Chats.FirstOrDefault(c => c.ChatId == CurrentChat.ChatId);
                if (chatItem != null)
                {
                    chatItem.Title = chatTitle.Title;
                }
            }
        }


        /// <summary>
        /// A null title is sent as an empty string; the item's own SaveTitle is called after the
        /// client update.
        /// </summary>
        private void SaveChatTitle(ChatItem chatItem)
        {
            var chatTitle = new ChatTitleDTO
            {
                ChatId = chatItem.ChatId,
                Title = chatItem.Title ?? string.Empty
            };

            _aiChatClient.UpdateChatTitle(chatTitle);
            chatItem.SaveTitle();
        }

        /// <summary>
        /// Compares calendar dates in local time, not exact times. A gap of 1 day gives Yesterday,
        /// 5 gives 5 days ago, 10 gives 1 week ago, 20 gives 2 weeks ago, 45 gives 1 month ago and
        /// 400 gives 1 year ago; a future date gives a negative gap and therefore Today. A
        /// timestamp that cannot be converted yields an empty string.
        /// </summary>
        private string GetRelativeTimeString(DateTime timestamp)
        {
            if (TryParseDateTime(timestamp, out var dateTime))
            {
                var now = DateTime.UtcNow.ToLocalTime().Date;
                var date = dateTime.Date;
                var timeSpan = now - date;

                if (timeSpan.TotalDays < 1) return "Today";
                if (timeSpan.TotalDays < 2) return "Yesterday";
                if (timeSpan.TotalDays < 7) return $"{(int)timeSpan.TotalDays} days ago";
                if (timeSpan.TotalDays < 14) return "1 week ago";
                if (timeSpan.TotalDays < 30) return $"{(int)timeSpan.TotalDays / 7} weeks ago";
                if (timeSpan.TotalDays < 365) return $"{(int)timeSpan.TotalDays / 30} month{((int)timeSpan.TotalDays / 30 != 1 ? "s" : "")} ago";
                
                var years = (int)(timeSpan.TotalDays / 365);
                return $"{years} year{(years != 1 ? "s" : "")} ago";
            }

            return string.Empty;
        }

        /// <summary>
        /// Null without a current chat. Created is UTC, which TryParseDateTime converts to local
        /// time when shown; a chat with an empty session id gets a fresh one on each message, and
        /// the agent name is empty when no agent is selected.
        /// </summary>
        private AiAgentMessage? CreateNewAiAgentMessage(string content)
        {
            return CurrentChat == null
                ? null
                : new AiAgentMessage
                {
                    AgentName = SelectedItem?.ArtifactPath ?? string.Empty,
                    MessageId = Guid.NewGuid(),
                    ClientId = JaldaLinContext.Client.UserContext.UsageId,
                    MessageType = AiMessageType.Prompt,
                    Message = content,
                    AiAgentJobId = CurrentChat.AiAgentJobId,
                    Source = MessageSource.User,
                    Created = DateTime.UtcNow,
                    SessionId = CurrentChat.SessionId == Guid.Empty ? Guid.NewGuid() : CurrentChat.SessionId,
                    UserId = _userId,
                    IsDeployedAgent = true
                };
        }

        #endregion

        #region Disposal

        /// <summary>
        /// A second call does nothing. Stops both timers and detaches every handler this class
        /// attached to the IDE manager, the toolbar timer, its own controls and the chat client, so
        /// those sources stop calling into this control.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            _chatToolbarTimer.Stop();
            _pythonEnvironmentPollingTimer?.Stop();
            _pythonEnvironmentPollingTimer = null;
            Loaded -= ChatBotControl_Loaded;
            Unloaded -= ChatBotControl_Unloaded;
            IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
            _chatToolbarTimer.Tick -= ChatToolbarTimerTick;
            ChatBot.SendMessage -= ChatBot_MessageSent;
            ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;

            _aiChatClient.OnChatsLoaded -= OnChatsLoaded;
            _aiChatClient.OnMessageLoaded -= OnMessageLoaded;

        }

        #endregion
    }
}
