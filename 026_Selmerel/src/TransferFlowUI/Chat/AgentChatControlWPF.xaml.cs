/*
 * Runs a conversation with an AI agent in a Telerik chat control, next to a searchable list of
 * past chats. Incoming messages from the shared chat client reach OnMessageLoaded, are moved onto
 * the UI dispatcher and are routed by streaming state and then by message type. Text the user
 * types leaves through ChatBot_MessageSent as a new AiAgentMessage. Assigning CurrentChat, or
 * toggling ShowProgressMessage, clears the view and replays the chat's stored messages through
 * ResetAndPopulate, and _lastDate and _processedMessageIds are the state that replay and live
 * messages share. A 100 ms timer keeps the toolbar's enabled states current, and Dispose stops it
 * and detaches the chat client, IDE, load and input handlers.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ConversationalUI;
using ThemeManager = QuaneniaSoftware.Windows.Themes.ThemeManager;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI.Chat;

public partial class AgentChatControlWPF : BaseUserControlWPF, IDisposable
{
    /// <summary>
    /// Created in InitializeChatClient; every message picks the user or the agent author from its
    /// MessageSource.
    /// </summary>
    private Author _userAuthor;
    private Author _agentAuthor;
    private readonly IChatClient _aiChatClient;
    private IAiChatWindow _currentChat;
    private readonly DispatcherTimer _chatToolbarTimer;
    /// <summary>
    /// The agent message currently receiving streamed chunks: it is set on Start, grows on
    /// Streaming and End, and is cleared on End or when the user sends a new message.
    /// </summary>
    private TextMessage _currentStreamingMessage;
    /// <summary>
    /// Date of the last time break added; it is null after a reset, so the first message shown
    /// always gets a break.
    /// </summary>
    private DateTime? _lastDate;
    private bool _isDisposed;
    /// <summary>
    /// Ids already shown, used to drop repeated non-streaming messages; it is cleared on every
    /// reset and refilled with the replayed messages' ids.
    /// </summary>
    private readonly HashSet<Guid> _processedMessageIds = new();
    private readonly string _defaultMessageInputBoxPlaceHolder = "Type a message...    (Use Ctrl+Enter for new line)";
    private readonly string _noMessagePlaceholderMessage = "The AI Agent is ready. Type your message below to start the conversation.";
    private readonly string _noMessagePlaceholderDefaultMessage = "No conversation yet. Run an AI Flow to begin chatting with the Agent.";
    /// <summary>
    /// When false, HandleProgressMessage drops Progress messages, both live and replayed.
    /// </summary>
    private bool _ShowProgressMessage = true;
    private ChatProgressMessage? _progressMsg;

    /// <summary>
    /// Toggling is allowed only while the typing indicator is not visible, that is, while no agent
    /// reply is pending.
    /// </summary>
    public bool CanToggleProgressMessageVisibility => ChatBot.TypingIndicatorVisibility != Visibility.Visible;

    /// <summary>
    /// Setting the value rebuilds the view from CurrentChat, so progress messages that are already
    /// shown are added or removed to match the new value.
    /// </summary>
    public bool ShowProgressMessage
    {
        get => _ShowProgressMessage;

        set
        {
            _ShowProgressMessage = value;
            IdeManager.Instance.ResetImage(_toolBar.CommandLinks); //Reset images
            ResetAndPopulate();
        }
    }

    public string SelectedStatelessAgentName { get; set; }
    /// <summary>
    /// Read from the user context on each access, so it follows the user who is logged in at send
    /// time.
    /// </summary>
    private string _userId { get => JaldaLinContext.UserContext.ToUser().UserName; }

    /// <summary>
    /// The setter ignores the same reference; any other value, null included, clears the view and
    /// repopulates it.
    /// </summary>
    public IAiChatWindow CurrentChat
    {
        get => _currentChat;

        set
        {
            if (_currentChat == value)
            {
                return;
            }

            _currentChat = value;
            ResetAndPopulate();
        }
    }

    public ObservableCollection<ChatItem> Chats { get; } = new();

    public ObservableCollection<ChatItem> FilteredChats { get; } = new();

    /// <summary>
    /// InitializeChatClient runs last because it fills Chats and selects the first item, which
    /// needs the XAML parts, the chat client and DataContext to be in place.
    /// </summary>
    public AgentChatControlWPF()
    {
        InitializeComponent();
        SetupChatTheme();

        _aiChatClient = IdeManager.Instance.AiClient.ChatClient;

        _chatToolbarTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;

        DataContext = this;

        SetupEventHandlers();
        SetupToolbar();
        InitializeChatClient();
    }

    /// <summary>
    /// A theme change builds a new ChatBot template, so the send button and input box found by name
    /// are new instances that have lost their enabled state.
    /// </summary>
    private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
    {
        SetupChatTheme();

        //For ToggleChatInputState to take effect after ChatBot.Template generation
        Dispatcher.BeginInvoke(new Action(() =>
        {
            ToggleChatInputState();
        }), DispatcherPriority.Loaded);
    }

    /// <summary>
    /// Dark mode gets the Expression dark theme; every other scheme gets the Visual Studio 2013
    /// theme.
    /// </summary>
    private void SetupChatTheme()
    {
        if (IdeForm.VisualColorSchemaType == VisualThemes.DarkMode)
        {
            StyleManager.SetTheme(ChatBot, new Expression_DarkTheme());
        }
        else
        {
            StyleManager.SetTheme(ChatBot, new VisualStudio2013Theme());
        }
    }

    private void SetupEventHandlers()
    {
        Loaded += ChatBotControl_Loaded;
        Unloaded += ChatBotControl_Unloaded;
        IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;

        // Every 100 ms the toolbar command links re-evaluate whether they are enabled, which
        // covers state changes that raise no event.
        _chatToolbarTimer.Tick += ChatToolbarTimerTick;
        _chatToolbarTimer.Start();
    }

    private void SetupToolbar()
    {
        var ideManager = IdeManager.Instance;
        var toolbarBuilder = new AgentChatToolbarBuilder(this);
        _toolBar.BarManager = ideManager.BarManager;
        toolbarBuilder.Build(_toolBar.CommandLinks);
    }

    private void InitializeChatClient()
    {
        // Author ids are the MessageSource names; CurrentAuthor marks messages typed in the
        // control as the user's.
        _userAuthor = new Author(MessageSource.User.ToString());
        _agentAuthor = new Author(MessageSource.Agent.ToString());
        ChatBot.CurrentAuthor = _userAuthor;

        _aiChatClient.OnChatsLoaded += OnChatsLoaded;
        _aiChatClient.OnMessageLoaded += OnMessageLoaded;
        // Fills the history list from chats the client already holds; later loads arrive through
        // OnChatsLoaded.
        UpdateChatHistoryAndCurrentChat();
    }

    private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
    {
        // True if any of the three AI modules is licensed; a missing license manager counts as
        // unlicensed.
        var isLicensed = (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) ?? false)
            || (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) ?? false)
            || (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) ?? false);

        if (IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf && isLicensed)
        {
            IdeManager.Instance.ActivateDockableWindow("SelmerelInsights");
        }
    }

    private void ChatToolbarTimerTick(object sender, EventArgs e)
    {
        IdeManager.Instance.RefreshEnabledDisabled(_toolBar.CommandLinks);
    }

    /// <summary>
    /// Handlers are removed before being added, so repeated Loaded events do not attach them twice.
    /// </summary>
    private void ChatBotControl_Loaded(object sender, RoutedEventArgs e)
    {
        ChatBot.SendMessage -= ChatBot_MessageSent;
        ChatBot.SendMessage += ChatBot_MessageSent;
        ChatBot.MessageListItems.Clear();
        ChatBot.MessageGroups.Clear();
        ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;

        // Clearing first means the next assignment always triggers a repopulate, even when it
        // assigns the chat that was already shown.
        CurrentChat = null;
        ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;
        ChatListView.SelectionChanged += ChatHistoryListView_SelectionChanged;

        if (CurrentChat == null)
        {
            CurrentChat = _aiChatClient.Chats.FirstOrDefault(x => !x.IsDeployedAgentChat);
        }

        // When null is assigned over null the setter returns early, so the placeholder has to be
        // shown explicitly here.
        if (CurrentChat == null)
        {
            ResetAndPopulate();
        }
    }

    private void ChatBotControl_Unloaded(object sender, RoutedEventArgs e)
    {
        ChatBot.SendMessage -= ChatBot_MessageSent;
        ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;
    }

    /// <summary>
    /// Loads the full chat for the selected item, marks it selected in the client and then copies
    /// the agent type from the server's session info. It stops early if the chat or the session
    /// info is missing; a null chat still shows the placeholder through the setter.
    /// </summary>
    private async void ChatHistoryListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ChatListView.SelectedItem is not ChatItem chatItem)
            return;

        ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
        CurrentChat = await _aiChatClient.GetChat(chatItem.ChatId);

        if (CurrentChat == null)
            return;

        _aiChatClient.SelectChat(chatItem.ChatId, CurrentChat.IsDeployedAgentChat);
        var aiSessionInfoResult = await ServerAsync.GetAiSessionInfoBySessionId(CurrentChat.SessionId);

        if (aiSessionInfoResult?.Result == null)
            return;

        CurrentChat.AgentType = aiSessionInfoResult.Result.AgentType;
    }

    private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
    {
        ChatHistoryPopup.IsOpen = false;
    }

    private async void ChatBot_MessageSent(object sender, SendMessageEventArgs e)
    {
        try
        {
            // Only text messages sent while a chat is open are handled, and a logged-out user only
            // gets a prompt.
            if(e.Message is not TextMessage textMsg || CurrentChat == null)
                return;

            if (!JaldaLinContext.IsUserLoggedIn)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                return;
            }

            e.Handled = true;

            AddUserMessageWithTimeBreak(textMsg.Text);
            _currentStreamingMessage = null;

            // Input stays disabled and the typing indicator stays visible until a WaitingForInput
            // message calls EnableChat or a session-end message runs.
            ChatBot.TypingIndicatorVisibility = Visibility.Visible;
            CurrentChat.Disable();
            ToggleChatInputState();

            NoMessagesPlaceholder.Visibility = Visibility.Collapsed;

            var aiAgentMessage = CreateNewAiAgentMessage(textMsg.Text);
            if (aiAgentMessage == null)
                return;

            _aiChatClient.SendMessageToServer(aiAgentMessage);

            // The first message of a chat still titled "new chat", compared case-insensitively,
            // asks the server for a generated title.
            if (CurrentChat.Description?.ToLower() == "new chat")
            {
                await UpdateChatTitle(textMsg.Text);
            }
        }
        catch (Exception ex)
        {
            // On failure the indicator is hidden and streaming state is dropped before the error
            // is shown.
            ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
            _currentStreamingMessage = null;
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// One local timestamp serves both the time-break check and the message itself.
    /// </summary>
    private void AddUserMessageWithTimeBreak(string messageText)
    {
        var now = DateTime.Now;
        AddTimeBreakIfNeeded(now);

        var userMsg = new CustomTextMessage(_userAuthor, messageText, now, AiMessageType.Normal, false);
        ChatBot.AddMessage(userMsg);
    }

    private void OnChatsLoaded()
    {
        UpdateChatHistoryAndCurrentChat();
    }

    private void OnMessageLoaded(AiAgentMessage aiAgentMessage)
    {
        // Invoke runs the processing on the application dispatcher, because ChatBot may only be
        // touched there, and it blocks the caller until the processing is done.
        Application.Current.Dispatcher.Invoke(() =>
        {
            ProcessMessageByState(aiAgentMessage);
        });
    }

    private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Case-insensitive substring match; empty text lists every chat, and chats with a null
        // title match only empty text.
        var searchText = SearchBox.Text.ToLower();
        FilteredChats.Clear();

        foreach (var chat in Chats.Where(c => string.IsNullOrEmpty(searchText) || c.Title?.ToLower().Contains(searchText) == true))
        {
            FilteredChats.Add(chat);
        }
    }

    private void EditTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (sender is not TextBox textBox || textBox.DataContext is not ChatItem chatItem)
            return;

        // Enter saves the edited title, and Escape only leaves edit mode without sending anything.
        if (e.Key == System.Windows.Input.Key.Enter)
        {
            SaveChatTitle(chatItem);
        }
        else if (e.Key == System.Windows.Input.Key.Escape)
        {
            chatItem.IsEditing = false;
        }
    }

    private void EditTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is TextBox textBox && textBox.DataContext is ChatItem chatItem)
        {
            SaveChatTitle(chatItem);
        }
    }

    /// <summary>
    /// Input is disabled locally before the server is asked to end the session identified by
    /// SessionId.
    /// </summary>
    public async Task EndChat()
    {
        if (CurrentChat != null)
        {
            ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
            CurrentChat.Disable();
            ToggleChatInputState();
            await ServerAsync.EndChatWithSessionId(CurrentChat.SessionId);
        }
    }

    /// <summary>
    /// When a trace session id is given, the job is monitored under the title, which is passed for
    /// both name arguments; the current chat is then enabled for input.
    /// </summary>
    public void CreateNewSinglePromptTestChat(Guid sessionId, string title, long? traceSessionId = null)
    {
        try
        {
            if (traceSessionId.HasValue)
            {
                TransferStarter.MonitorTemplateJob(traceSessionId.Value, title, title);
            }

            EnableChat();

            ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    public void ChatHistory()
    {
        ChatHistoryPopup.IsOpen = !ChatHistoryPopup.IsOpen;
    }

    /// <summary>
    /// Asks for confirmation, deletes on the server and removes the item locally only if the server
    /// reports success. If the deleted chat was selected, the previous item is selected instead, or
    /// the second item when the first is deleted. For example, with A, B, C and B selected, A is
    /// selected next; with A selected, B is; deleting the only chat leaves CurrentChat null and
    /// shows the placeholder.
    /// </summary>
    private async Task<bool> DeleteChatAsync(Guid chatId)
    {
        try
        {
            var chatToDelete = Chats.FirstOrDefault(c => c.ChatId == chatId);
            if (chatToDelete == null) return false;

            if (InfoBoxWPF.ShowYesNo($"Are you sure you want to delete \"{chatToDelete.Title}\" chat?") == MessageBoxResult.No)
                return false;

            int indexToDelete = Chats.IndexOf(chatToDelete);
            bool isSelectedChat = ChatListView.SelectedItem == chatToDelete;
            ChatItem nextChatToSelect = null;

            // The neighbour is chosen before removal, while the indices still refer to the list
            // that the user saw.
            if (isSelectedChat)
            {
                if (indexToDelete > 0)
                    nextChatToSelect = Chats[indexToDelete - 1];
                else if (Chats.Count > 1)
                    nextChatToSelect = Chats[1];
            }

            bool result = await _aiChatClient.DeleteChat(chatId);
            if (result)
            {
                Chats.Remove(chatToDelete);
                FilteredChats.Remove(chatToDelete);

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

    /// <summary>
    /// The template parts are looked up by name, so before the template is applied, or without a
    /// chat, this does nothing. Otherwise the send button and the input box both follow
    /// DisableChatWindow, and the input gets focus when it is enabled.
    /// </summary>
    private void ToggleChatInputState()
    {
        var sendButton = ChatBot.Template.FindName("SendButton", ChatBot) as RadButton;
        var inputBox = ChatBot.Template.FindName("PART_InputBox", ChatBot) as RadWatermarkTextBox;

        if (sendButton == null || inputBox == null || CurrentChat == null)
            return;

        sendButton.IsEnabled = inputBox.IsEnabled = !CurrentChat.DisableChatWindow;

        if (inputBox.IsEnabled)
        {
            inputBox.Focus();
        }
    }

    private void ProcessMessageByState(AiAgentMessage message)
    {
        // Messages from deployed agents are ignored while a chat is shown.
        if (CurrentChat != null && message.IsDeployedAgent)
            return;

        // The id is recorded for every message, but only non-streaming messages are dropped when
        // it repeats; streamed chunks pass even with a repeated id.
        if (!_processedMessageIds.Add(message.MessageId) && message.StreamingState == MessageStreamingState.None)
            return;

        switch (message.StreamingState)
        {
            case MessageStreamingState.Start:
                _currentStreamingMessage = CreateNewMessage(message);
                break;

            // Streaming and End chunks that arrive without a prior Start are dropped, because
            // there is no message to append to.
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
    /// Clears the view and the per-view state, then chooses one of three cases. A null chat shows
    /// the default placeholder with input disabled. An empty chat shows the ready placeholder with
    /// input enabled. Otherwise every stored message is replayed through AddMessage, so a replayed
    /// WaitingForInput or session-end message sets the input state, and their ids are recorded so
    /// that live copies are skipped.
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
        var existingMessages = CurrentChat?.Messages?.ToList() ?? new List<AiAgentMessage>();

        if (existingMessages.Count == 0)
        {
            ShowNoMessagesPlaceholder(_noMessagePlaceholderMessage, false);
            EnableChat();
            return;
        }

        NoMessagesPlaceholder.Visibility = Visibility.Collapsed;

        foreach (var message in CurrentChat.Messages.ToList())
        {
            AddMessage(message);
            _processedMessageIds.Add(message.MessageId);
        }
    }

    /// <summary>
    /// Disabling also blanks the watermark, so the disabled box shows no prompt.
    /// </summary>
    private void ShowNoMessagesPlaceholder(string message, bool disableChat)
    {
        NoMessagesPlaceholder.Visibility = Visibility.Visible;
        NoMessagePlaceholderMessage.Text = message;
        ChatBot.IsEnabled = !disableChat;

        if (disableChat)
        {
            ChatBot.InputBoxWatermarkContent = string.Empty;
        }
    }

    /// <summary>
    /// Starts a streamed message; the returned object's Text is extended as chunks arrive. If the
    /// timestamp cannot be parsed, the current time is used and no time break is added.
    /// </summary>
    private TextMessage CreateNewMessage(AiAgentMessage message)
    {
        var author = message.Source == MessageSource.User ? _userAuthor : _agentAuthor;

        if (!TryParseDateTime(message.Created, out var parsedDate))
        {
            return CreateSimpleMessage(author, message.Message, message.MessageType);
        }

        AddTimeBreakIfNeeded(parsedDate);

        var customMessage = new CustomTextMessage(author, message.Message, parsedDate, message.MessageType, false);
        ChatBot.AddMessage(customMessage);

        return customMessage;
    }

    private TextMessage CreateSimpleMessage(Author author, string content, AiMessageType aiMessageType)
    {
        var customMessage = new CustomTextMessage(author, content, DateTime.Now, aiMessageType, false);
        ChatBot.AddMessage(customMessage);
        return customMessage;
    }

    private void AddMessage(AiAgentMessage message)
    {
        if (CurrentChat == null)
            return;

        var createdTime = message.Created;
        var author = message.Source == MessageSource.User ? _userAuthor : _agentAuthor;
        var aiContent = message.Message;
        var messageType = message.MessageType;

        // Progress messages alone leave the empty-chat placeholder visible.
        if (messageType != AiMessageType.Progress)
        {
            NoMessagesPlaceholder.Visibility = Visibility.Collapsed;
        }

        switch (messageType)
        {
            case AiMessageType.Progress:
                HandleProgressMessage(author, aiContent, createdTime, messageType);
                break;

            case AiMessageType.SessionEnded:
            case AiMessageType.SessionTerminated:
                HandleSessionEndedMessage(author, aiContent, createdTime, messageType);
                break;

            // WaitingForInput adds nothing to the conversation; it only re-enables input.
            case AiMessageType.WaitingForInput:
                EnableChat();
                break;

            default:
                HandleRegularMessage(author, aiContent, createdTime, messageType);
                break;
        }
    }

    /// <summary>
    /// Header keeps at most 50 characters and stops 5 short of the end, then adds "...". A
    /// 20-character text gives its first 15 characters plus "...", a 100-character text gives 50,
    /// and text of 5 characters or fewer gives "..." alone. _progressMsg holds only the latest one.
    /// </summary>
    private void HandleProgressMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
    {
        if (!_ShowProgressMessage)
            return;

        var parsedTime = TryParseDateTime(createdTime, out var dt) ? dt : DateTime.Now;

        _progressMsg = new ChatProgressMessage(author, content, parsedTime, messageType)
        {
            Header = content.Substring(0, Math.Min(50, Math.Max(0, content.Length-5))) + "..."
        };

        ChatBot.AddMessage(_progressMsg);
    }

    /// <summary>
    /// Both end types disable input and change the watermark, but only SessionEnded adds its text
    /// to the conversation.
    /// </summary>
    private void HandleSessionEndedMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
    {
        if (CurrentChat == null)
            return;

        CurrentChat.Disable();
        ToggleChatInputState();
        ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
        ChatBot.InputBoxWatermarkContent = "Chat Ended";

        if (messageType == AiMessageType.SessionTerminated)
            return;

        if (TryParseDateTime(createdTime, out var parsedTime))
        {
            AddTimeBreakIfNeeded(parsedTime);
            ChatBot.AddMessage(new CustomTextMessage(author, content, parsedTime, messageType, false));
        }
        else
        {
            CreateSimpleMessage(author, content, messageType);
        }
    }

    public void EnableChat()
    {
        if (CurrentChat == null)
            return;

        CurrentChat.Enable();
        ToggleChatInputState();
        ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
    }

    private void HandleRegularMessage(Author author, string content, DateTime createdTime, AiMessageType messageType)
    {
        // Blank or whitespace-only regular messages are not shown.
        if (string.IsNullOrWhiteSpace(content))
            return;

        if (TryParseDateTime(createdTime, out var parsedTime))
        {
            AddTimeBreakIfNeeded(parsedTime);
            ChatBot.AddMessage(new CustomTextMessage(author, content, parsedTime, messageType, false));
        }
        else
        {
            CreateSimpleMessage(author, content, messageType);
        }
    }

    /// <summary>
    /// Converts to local time, where DateTime treats an Unspecified kind as UTC, and round-trips
    /// through a fixed invariant format. The result is local time truncated to microseconds, with
    /// kind Unspecified.
    /// </summary>
    private bool TryParseDateTime(DateTime dateTime, out DateTime result) =>
        DateTime.TryParseExact(
            dateTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.ffffff"),
            "yyyy-MM-dd HH:mm:ss.ffffff",
            CultureInfo.InvariantCulture,
            DateTimeStyles.None,
            out result);

    /// <summary>
    /// One break per calendar day: messages at 09:00 and 17:00 on the same day share one break, and
    /// a message on the next day adds another. With _lastDate null a break is always added.
    /// </summary>
    private void AddTimeBreakIfNeeded(DateTime messageTime)
    {
        if (_lastDate.HasValue && messageTime.Date == _lastDate.Value.Date)
            return;

        var dateLabel = GetDateLabel(messageTime);
        ChatBot.AddTimeBreak(dateLabel);
        _lastDate = messageTime;
    }

    /// <summary>
    /// Older dates show the weekday, the month name and a two-digit day, always in US English
    /// whatever the UI culture.
    /// </summary>
    private string GetDateLabel(DateTime date)
    {
        if (date.Date == DateTime.Today)
            return "Today";

        if (date.Date == DateTime.Today.AddDays(-1))
            return "Yesterday";

        return date.ToString("dddd, MMMM dd", new CultureInfo("en-US"));
    }

    /// <summary>
    /// Rebuilds both lists, skipping null chats and deployed agent chats, and gives each item a
    /// delete command bound to its own id. Selecting the first item raises SelectionChanged, which
    /// loads that chat once the handler is attached in Loaded.
    /// </summary>
    private void UpdateChatHistoryAndCurrentChat()
    {
        try
        {
            Chats.Clear();
            FilteredChats.Clear();

            foreach (var chat in _aiChatClient.Chats)
            {

                if (chat == null) continue;
                if (chat.IsDeployedAgentChat) continue;
                    var chatItem = new ChatItem
                {
                    Title = chat.Description,
                    Timestamp = GetRelativeTimeString(chat.LastUpdated),
                    ChatId = chat.ChatId,
                };

                chatItem.DeleteCommand = new RelayCommand(async _ =>
                {
                    await DeleteChatAsync(chatItem.ChatId);
                });

                Chats.Add(chatItem);
                FilteredChats.Add(chatItem);
            }

            if (Chats.Any())
                ChatListView.SelectedItem = Chats[0];
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>
    /// The new chat goes to the top of both lists and is selected, which loads it through the
    /// selection handler.
    /// </summary>
    private void AddNewChatToList(string title, Guid id)
    {
        ChatItem chatItem = new ChatItem { Title = title, Timestamp = "Today", ChatId = id };
        Chats.Insert(0, chatItem);
        FilteredChats.Insert(0, chatItem);
        ChatListView.SelectedItem = chatItem;
    }

    private async Task UpdateChatTitle(string userMessage)
    {
        var response = await ServerAsync.GetAiGeneratedTitle(userMessage);
        // The title is applied only on HTTP 200 with a result while a chat is still open; the
        // server copy and the list item are both updated.
        if ((int)response.HttpCode == 200 && response.Result != null && CurrentChat != null)
        {
            var request = new ChatTitleDTO { ChatId = CurrentChat.ChatId, Title = response.Result };
            _aiChatClient.UpdateChatTitle(request);

            var chatItem = Chats.FirstOrDefault(c => c.ChatId == CurrentChat.ChatId);
            if (chatItem != null)
            {
                chatItem.Title = request.Title;
            }
        }
    }

    private void SaveChatTitle(ChatItem chatItem)
    {
        // A null title is sent as an empty string.
        var request = new ChatTitleDTO { ChatId = chatItem.ChatId, Title = chatItem.Title ?? string.Empty };
        _aiChatClient.UpdateChatTitle(request);

        chatItem.SaveTitle();
    }

    /// <summary>
    /// Compares whole local dates, so the time of day is ignored and future dates count as "Today".
    /// For example, a gap of 10 days gives "1 week ago", 20 days gives "2 weeks ago" (20/7
    /// truncated), 45 days gives "1 month ago" and 400 days gives "1 year ago". An unparsable
    /// timestamp gives an empty string.
    /// </summary>
    private string GetRelativeTimeString(DateTime timestamp)
    {
        if (TryParseDateTime(timestamp, out var parsedTimestamp))
        {
            var now = DateTime.UtcNow.ToLocalTime().Date;
            var messageDate = parsedTimestamp.Date;
            var difference = now - messageDate;

            if (difference.TotalDays < 1)
                return "Today";
            if (difference.TotalDays < 2)
                return "Yesterday";
            if (difference.TotalDays < 7)
                return $"{(int)difference.TotalDays} days ago";
            if (difference.TotalDays < 14)
                return "1 week ago";
            if (difference.TotalDays < 30)
                return $"{(int)(difference.TotalDays / 7)} weeks ago";
            if (difference.TotalDays < 365)
            {
                var months = (int)(difference.TotalDays / 30);
                return months == 1 ? "1 month ago" : $"{months} months ago";
            }

            var years = (int)(difference.TotalDays / 365);
            return years == 1 ? "1 year ago" : $"{years} years ago";
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns null without a chat. Created is in UTC, and a chat whose SessionId is Guid.Empty
    /// gets a new random session id on each message.
    /// </summary>
    private AiAgentMessage CreateNewAiAgentMessage(string content)
    {
        if (CurrentChat == null)
            return null;

        return new AiAgentMessage
        {
            MessageId = Guid.NewGuid(),
            ClientId = JaldaLinContext.Client.UserContext.UsageId,
            MessageType = AiMessageType.Normal,
            Message = content,
            AiAgentJobId = CurrentChat.AiAgentJobId,
            Source = MessageSource.User,
            Created = DateTime.UtcNow,
            SessionId = CurrentChat.SessionId == Guid.Empty ? Guid.NewGuid() : CurrentChat.SessionId,
            UserId = _userId,
            AgentName = SelectedStatelessAgentName
        };
    }

    private AiChatWindow CreateNewAiChatWindow(Guid sessionId)
    {
        var newChat = new AiChatWindow(sessionId);
        return newChat;
    }

    /// <summary>
    /// The flag makes repeated calls a no-op.
    /// </summary>
    public void Dispose()
    {
        if (_isDisposed) return;

        _isDisposed = true;

        _chatToolbarTimer.Stop();
        Loaded -= ChatBotControl_Loaded;
        Unloaded -= ChatBotControl_Unloaded;
        IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
        _chatToolbarTimer.Tick -= ChatToolbarTimerTick;

        ChatBot.SendMessage -= ChatBot_MessageSent;
        ChatListView.SelectionChanged -= ChatHistoryListView_SelectionChanged;

        _aiChatClient.OnChatsLoaded -= OnChatsLoaded;
        _aiChatClient.OnMessageLoaded -= OnMessageLoaded;
    }
}
