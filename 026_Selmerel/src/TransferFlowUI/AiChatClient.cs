/*
 * Keeps an in-memory, lock-guarded list of AI chat windows for the current user and keeps it in
 * step with the transfer server through the async proxy. InitializeAsync loads the user's chats.
 * After that, server messages, user input, and start, delete and title calls add, move, select or
 * change entries, with the most recently touched chat kept at index 0. Changes reach the UI
 * through OnChatsLoaded, OnMessageLoaded and UserMessageTyped, and the first two are raised on the
 * WPF dispatcher. Failures are logged, shown in a message box and turned into null, false or
 * Guid.Empty results instead of being thrown, and most public methods return at once after
 * Dispose.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferFlowUI.AiClientCommunication;
using Selmerel.WindowsControls;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;


namespace Selmerel.TransferFlowUI
{
    public class AiChatClient : IChatClient, IDisposable
    {
        public event Action OnChatsLoaded;
        public event Action<AiAgentMessage> OnMessageLoaded;
        public event Action<AiAgentMessage> UserMessageTyped;
        private readonly ITransferServerProxyAsync _transferServerProxy;
        private readonly ILogger<IAiClient> _logger;
        /// <summary>
        /// Read each time it is used, so it reflects the user in context at that moment;
        /// LoadChatsAsync skips loading when it is null or empty.
        /// </summary>
        private string _userId => JaldaLinContext.UserContext.ToUser().UserName;
        private bool _isDisposed;

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while other threads
        /// add, move or remove chats.
        /// </summary>
        public IEnumerable<IAiChatWindow> Chats
        {
            get
            {
                lock (this._chatsLock)
                {
                    return this._chats.ToList();
                }
            }
        }

        /// <summary>
        /// Returns the first chat flagged selected in list order. SelectChat keeps selection per
        /// chat kind, so a deployed-agent chat and an insights chat can both be flagged, and
        /// whichever sits nearer the top wins.
        /// </summary>
        public IAiChatWindow Selected
        {
            get
            {
                lock (this._chatsLock)
                {
                    return this._chats.FirstOrDefault(c => c.IsSelected);
                }
            }
        }

        /// <summary>
        /// Ordered by recency: AddOrMoveToTop inserts at index 0, and LoadChatsAsync fills it in
        /// the order the server returns. Every read and write goes through _chatsLock.
        /// </summary>
        private readonly List<IAiChatWindow> _chats = new List<IAiChatWindow>();
        private readonly object _chatsLock = new object();


        public AiChatClient()
        {
            // The proxy is captured once here, so later calls go to whichever server was current
            // at construction.
            _transferServerProxy = JaldaLinContext.Client.Servers.CurrentAsync;
            _logger = new AiClientLogger();
        }

        public async Task InitializeAsync()
        {
            if (_isDisposed) return;
            await LoadChatsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Removes the chat on the server first and drops the local entry only when the server
        /// reports success, so a refused delete leaves the list unchanged. An exception is shown to
        /// the user and yields false.
        /// </summary>
        public async Task<bool> DeleteChat(Guid chatId)
        {
            if (this._isDisposed) return false;
            try
            {
                var deleteResult = await this._transferServerProxy.DeleteChat(chatId).ConfigureAwait(false);
                if (deleteResult)
                {
                    lock (this._chatsLock)
                    {
                        var chatToRemove = _chats.FirstOrDefault(c => c.ChatId == chatId);
                        if (chatToRemove != null)
                        {
                            this._chats.Remove(chatToRemove);
                        }
                    }
                }

                return deleteResult;
            }
            catch (Exception ex)
            {
                var errorMsg = "Error deleting chat: " + ex.Message;
                this._logger.LogError(errorMsg);
                InfoBoxWPF.ShowError(errorMsg);
                return false;
            }
        }

        /// <summary>
        /// Returns the cached chat as soon as it has messages. Otherwise it fetches the chat by id
        /// and copies the server's messages into the cached instance, so callers keep the same
        /// object that sits in the list. A chat not in the list gives null without a server call,
        /// and a non-OK response returns the chat still without messages.
        /// </summary>
        public async Task<IAiChatWindow> GetChat(Guid chatId)
        {
            if (this._isDisposed) return null;
            try
            {
                IAiChatWindow chat;
                lock (this._chatsLock)
                {
                    chat = this._chats.FirstOrDefault(c => c.ChatId == chatId);
                    if (chat == null) return null;

                    if (chat.Messages.Any())
                        return chat;
                }


                // The await sits outside the lock because C# does not allow await inside a lock
                // block; the chat reference from the locked lookup is reused after it.
                var result = await this._transferServerProxy.GetChatByChatId(chatId).ConfigureAwait(false);
                if (result.HttpCode == HttpResponseCode.AOk && result.Result != null)
                {
                    var populated = ChatMapper.ToAiChatWindow(result.Result);
                    ((AiChatWindow)chat).SetMessages(populated.Messages);
                }

                return chat;
            }
            catch (Exception ex)
            {
                var errorMsg = $"Error getting chat {chatId}: {ex.Message}";
                this._logger.LogError(errorMsg);
                InfoBoxWPF.ShowError(errorMsg);
                return null;
            }
        }

        /// <summary>
        /// Looks only at the local list; a session with no loaded chat gives null.
        /// </summary>
        public Guid? GetChatIdFromSession(Guid sessionId)
        {
            if (this._isDisposed) return null;
            lock (this._chatsLock)
            {
                var chat = this._chats.FirstOrDefault(c => c.SessionId == sessionId);
                return chat?.ChatId;
            }
        }

        /// <summary>
        /// Resolves a session's chat in three steps, cheapest first: the local list, then the
        /// server lookup by session, then creating a new chat for the session on the server.
        /// Whichever step yields the chat moves it to the top and raises OnChatsLoaded.
        /// </summary>
        public async Task StartOrCreateChat(long aiAgentJobId, Guid sessionId, string description)
        {
            if (this._isDisposed) return;

            try
            {
                AiChatWindow localChat = GetChatFromLocal(sessionId);
                if (localChat != null)
                {
                    this.NotifyChatUpdated(localChat);
                    return;
                }


                var (chat, hasError) = await GetChatFromDB(sessionId).ConfigureAwait(false);
                // A thrown lookup stops here rather than falling through to creation, so an
                // unreachable server does not lead to a second chat for a session that may already
                // have one. A non-OK response counts as not found, so it does go on to creation.
                if (hasError) return;
                //if Chat in DB
                if (chat != null)
                {
                    this.NotifyChatUpdated(chat);
                    return;
                }

                var (newChat, hasCreateError) = await CreateChatWithSessionId(sessionId).ConfigureAwait(false);
                if (hasCreateError || newChat == null) return;
                this.NotifyChatUpdated(newChat);
            }
            catch (Exception ex)
            {
                var errorMsg = $"Error in StartOrCreateChat for session {sessionId}: {ex.Message}";
                this._logger.LogError(errorMsg);
                InfoBoxWPF.ShowError(errorMsg);
            }
        }

        /// <summary>
        /// Hide a chat from user view - implementation pending
        /// </summary>
        /// <param name="chatId">The ID of the chat to hide</param>
        public void HideChat(Guid chatId)
        {
            throw new NotImplementedException("Chat hiding is not yet implemented");
        }

        /// <summary>
        /// Routes an incoming agent message. If a chat for its session is already in the list, the
        /// message is merged into it; otherwise a new local chat is built from the message without
        /// asking the server. In both cases the matching dock panel is opened first.
        /// </summary>
        public async Task ProcessMessageFromServer(AiAgentMessage message)
        {
            if (this._isDisposed) return;

            try
            {
                var existingChat = GetChatFromLocal(message.SessionId);

                if (existingChat != null)
                {
                    // The stored chat decides the kind, overriding the flag on the message, so
                    // OpenChatWindowPanel opens the panel that already shows this chat.
                    message.IsDeployedAgent = existingChat.IsDeployedAgentChat;
                    OpenChatWindowPanel(message);
                    ProcessExistingChatMessage(existingChat, message);
                    return;
                }

                // Open panel before creating/loading chat
                OpenChatWindowPanel(message);

                await ProcessNewChatMessage(message).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var errorMsg = $"Error processing message from server for session {message.AiAgentJobId}: {ex.Message}";
                _logger.LogError(errorMsg);
                InfoBoxWPF.Show(errorMsg);
            }
        }

        /// <summary>
        /// Changes selection only among chats of the same kind, so selecting in the deployed-agent
        /// panel leaves the insights selection alone. With A and B deployed and C not,
        /// SelectChat(B, true) clears A, sets B and leaves C as it was; an id not in the list
        /// clears every chat of that kind.
        /// </summary>
        public void SelectChat(Guid chatId, bool isDeployedAgent)
        {
            lock (_chatsLock)
            {
                foreach (var chat in _chats)
                {
                    if (chat != null && chat.IsDeployedAgentChat == isDeployedAgent)
                    {
                        chat.IsSelected = chat.ChatId == chatId;
                    }
                }
            }
        }

        /// <summary>
        /// Records a message typed by the user in its chat and hands it to UserMessageTyped
        /// subscribers; this method itself makes no proxy call.
        /// </summary>
        public void SendMessageToServer(AiAgentMessage aiAgentMessage)
        {
            if (this._isDisposed) return;

            IAiChatWindow chat;
            lock (this._chatsLock)
            {
                chat = this._chats.FirstOrDefault(x => x.SessionId == aiAgentMessage.SessionId);
            }

            //When no chat exists in the client yet, create the chat locally
            //so the UI updates with the correct chat window and type.
            if (chat == null)
            {
                // The constructor sets both ChatId and SessionId to the session id, so this local
                // chat is found by session and by id under the same Guid.
                chat = new AiChatWindow(aiAgentMessage.SessionId)
                {
                    IsDeployedAgentChat = aiAgentMessage.IsDeployedAgent
                };
                AddOrMoveToTop(chat);
            }

            chat?.AddMessage(aiAgentMessage);
            UserMessageTyped?.Invoke(aiAgentMessage);
        }

        /// <summary>
        /// Unlike StartOrCreateChat, this always creates a new server chat, then puts it on top and
        /// makes it the selected chat of its kind. Any failure gives Guid.Empty.
        /// </summary>
        public async Task<Guid> StartChat(Guid sessionId, string description)
        {
            var (newChat, hasCreateError) = await CreateChatWithSessionId(sessionId).ConfigureAwait(false);
            if (hasCreateError || newChat == null) return Guid.Empty;
            this.AddOrMoveToTop(newChat);
            this.SelectChat(newChat.ChatId, newChat.IsDeployedAgentChat);
            this.NotifyChatUpdated();
            return newChat.ChatId;
        }

        /// <summary>
        /// Changes the local title under the lock and returns at once, while the server update runs
        /// on the thread pool without being awaited. If that update fails, the error is shown but
        /// the local title keeps the new value. A null DTO or unknown chat id returns null and
        /// sends nothing.
        /// </summary>
        public IAiChatWindow UpdateChatTitle(ChatTitleDTO chatTitleDTO)
        {
            if (this._isDisposed || chatTitleDTO == null) return null;
            IAiChatWindow chat;
            lock (this._chatsLock)
            {
                chat = this._chats.FirstOrDefault(c => c.ChatId == chatTitleDTO.ChatId);
                if (chat == null) return null;
                chat.Description = chatTitleDTO.Title;
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    await this._transferServerProxy.UpdateChatTitle(chatTitleDTO).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    var errorMsg = $"Error updating chat title for chat {chatTitleDTO.ChatId}: {ex.Message}";
                    this._logger.LogError(errorMsg);
                    InfoBoxWPF.Show(errorMsg);
                }
            });

            return chat;
        }

        /// <summary>
        /// Sets the flag before clearing, so methods that check _isDisposed stop at once; a second
        /// call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this._isDisposed) return;
            this._isDisposed = true;
            lock (this._chatsLock)
            {
                this._chats.Clear();
            }
        }

        /// <summary>
        /// Replaces the whole list with the user's chats from the server and selects the first one.
        /// The list is cleared before the response is checked, so a non-OK or null result leaves it
        /// empty and still raises OnChatsLoaded so the panel can show the empty state.
        /// </summary>
        private async Task LoadChatsAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(_userId))
                    return;
                var transferServerProxyResponse = await this._transferServerProxy.GetChatsByUserId(_userId).ConfigureAwait(false);
                bool shouldNotifyEmpty = false;
                IAiChatWindow firstChat = null;
                lock (this._chatsLock)
                {
                    this._chats.Clear();
                    if (transferServerProxyResponse.HttpCode != HttpResponseCode.AOk || transferServerProxyResponse.Result == null)
                    {
                        shouldNotifyEmpty = true;
                    }
                    else
                    {
                        // Chats are added in the order the server returns them, so whichever comes
                        // first is the one selected below.
                        foreach (var chatDto in transferServerProxyResponse.Result)
                        {
                            this._chats.Add(ChatMapper.ToAiChatWindow(chatDto));
                        }
                        if (this._chats.Any())
                        {
                            this._chats[0].IsSelected = true;
                            firstChat = this._chats[0];
                        }
                    }
                }


                if (shouldNotifyEmpty)
                {
                    this.NotifyChatsUpdatedAsync();
                    return;
                }

                // List entries may arrive without messages. GetChat loads the first chat's
                // messages into the same instance before the UI is told, and NotifyChatUpdated
                // keeps it at index 0.
                if (firstChat != null)
                {
                    var populated = await this.GetChat(firstChat.ChatId).ConfigureAwait(false);
                    if (populated != null)
                        this.NotifyChatUpdated((AiChatWindow)populated);
                }
                else
                {
                    // User has no chats yet — still notify so the panel state is consistent.
                    this.NotifyChatsUpdatedAsync();
                }
            }
            catch (Exception ex)
            {
                var errorMsg = "Error loading chats: " + ex.Message;
                this._logger.LogError(errorMsg);
                InfoBoxWPF.Show(errorMsg);
                // Besides the message box, the exception goes to the app-wide event manager as a
                // handled exception.
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
            }
        }

        /// <summary>
        /// Whitespace-only text and Segment messages are not stored, but they still drive selection
        /// and notification. A selected chat only raises OnMessageLoaded for the single message. An
        /// unselected one becomes selected among its kind, moves to the top and triggers a full
        /// OnChatsLoaded refresh.
        /// </summary>
        private void ProcessExistingChatMessage(AiChatWindow existingChat, AiAgentMessage message)
        {
            var isTextEmpty = string.IsNullOrWhiteSpace(message.Message);
            var isSegment   = message.MessageType == AiMessageType.Segment;

            if (!isTextEmpty && !isSegment)
            {
                existingChat.SetMessage(message);
            }

            if (existingChat.IsSelected)
            {
                NotifyMessageReceived(message);
            }
            else
            {
                this.SelectChat(existingChat.ChatId, existingChat.IsDeployedAgentChat);
                this.NotifyChatUpdated(existingChat);
            }
        }

        /// <summary>
        /// The new chat is never selected at this point, so the else branch always runs: the chat
        /// is added at the top, selected, and a list refresh is raised.
        /// </summary>
        private Task ProcessNewChatMessage(AiAgentMessage message)
        {
            // Built from the session id, so its ChatId equals the message's SessionId.
            var newChat = new AiChatWindow(message.SessionId)
            {
                AiAgentJobId = message.AiAgentJobId,
                Description = "New Chat",
                IsDeployedAgentChat = message.IsDeployedAgent
            };

            var isTextEmpty = string.IsNullOrWhiteSpace(message.Message);
            var isSegment   = message.MessageType == AiMessageType.Segment;

            if (!isTextEmpty && !isSegment)
            {
                newChat.SetMessage(message);
            }

            if (newChat.IsSelected)
            {
                NotifyMessageReceived(message);
            }
            else
            {
                this.AddOrMoveToTop(newChat);
                this.SelectChat(newChat.ChatId, newChat.IsDeployedAgentChat);
                this.NotifyChatUpdated();
            }

            return Task.CompletedTask;
        }



        /// <summary>
        /// With a chat, moves it to index 0 before the refresh; with none, only raises
        /// OnChatsLoaded.
        /// </summary>
        private void NotifyChatUpdated(AiChatWindow chat = null)
        {
            if (this._isDisposed) return;
            if (chat != null)
            {
                this.AddOrMoveToTop(chat);
            }
            this.NotifyChatsUpdatedAsync();
        }

        /// <summary>
        /// Queues the event on the UI dispatcher and returns without waiting, so callers running on
        /// background threads after ConfigureAwait(false) can raise it. A subscriber's exception is
        /// caught inside the queued action, so it does not escape into the dispatcher.
        /// </summary>
        private void NotifyChatsUpdatedAsync()
        {
            if (this._isDisposed) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.OnChatsLoaded?.Invoke();
                }
                catch (Exception ex)
                {
                    var errorMsg = "Error in OnChatsLoaded event: " + ex.Message;
                    this._logger.LogError(errorMsg);
                    InfoBoxWPF.Show(errorMsg);
                }
            }));
        }

        /// <summary>
        /// Same dispatcher pattern as NotifyChatsUpdatedAsync, carrying the single message to
        /// OnMessageLoaded.
        /// </summary>
        private void NotifyMessageReceived(AiAgentMessage message)
        {
            if (this._isDisposed) return;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.OnMessageLoaded?.Invoke(message);
                }
                catch (Exception ex)
                {
                    var errorMsg = "Error in OnMessageLoaded event: " + ex.Message;
                    this._logger.LogError(errorMsg);
                    InfoBoxWPF.Show(errorMsg);
                }
            }));
        }

        /// <summary>
        /// Keeps one entry per ChatId with the newest on top: for [A, B, C], passing C gives [C, A,
        /// B]. A different instance with an existing ChatId replaces the old instance.
        /// </summary>
        private void AddOrMoveToTop(IAiChatWindow chat)
        {
            if (chat == null) return;
            lock (this._chatsLock)
            {
                // GetChatFromLocalUsingChatInternal uses _chats — must be under _chatsLock
                var existing = this.GetChatFromLocalUsingChatInternal(chat.ChatId);
                if (existing != null)
                {
                    this._chats.Remove(existing);
                }
                this._chats.Insert(0, chat);
            }
        }



        /// <summary>
        /// Returns (chat, false) when found and (null, false) when the server answers with a non-OK
        /// code or no result. It returns (null, true) only when the call throws, so callers can
        /// tell not found from failed.
        /// </summary>
        private async Task<(AiChatWindow chat, bool hasError)> GetChatFromDB(Guid sessionId)
        {
            try
            {
                var result = await this._transferServerProxy.GetChatBySessionId(sessionId).ConfigureAwait(false);
                if (result.HttpCode == HttpResponseCode.AOk && result.Result != null)
                {
                    var chat = ChatMapper.ToAiChatWindow(result.Result);
                    return (chat, false);
                }
                return (null, false);
            }
            catch (Exception ex)
            {
                var errorMsg = $"Error getting chat from DB for session {sessionId}: {ex.Message}";
                this._logger.LogError(errorMsg);
                InfoBoxWPF.Show(errorMsg);
                return (null, true);
            }
        }


        private AiChatWindow GetChatFromLocalUsingChat(Guid chatId)
        {
            lock (this._chatsLock)
            {
                return GetChatFromLocalUsingChatInternal(chatId);
            }
        }

        /// <summary>
        /// Does no locking itself; callers must already hold _chatsLock.
        /// </summary>
        private AiChatWindow GetChatFromLocalUsingChatInternal(Guid chatId)
        {
            var chat = _chats.FirstOrDefault(c => c.ChatId == chatId);
            if (chat == null) return null;
            return (AiChatWindow)chat;
        }

        private AiChatWindow GetChatFromLocal(Guid sessionId)
        {
            lock (this._chatsLock)
            {
                var chat = this._chats.FirstOrDefault(c => c.SessionId == sessionId);
                return chat != null ? (AiChatWindow)chat : null;
            }
        }

        /// <summary>
        /// Same result shape as GetChatFromDB: (null, true) only when the call throws, and (null,
        /// false) for a non-OK or empty response.
        /// </summary>
        private async Task<(AiChatWindow chat, bool hasError)> CreateChatWithSessionId(Guid sessionId)
        {
            try
            {
                var result = await this._transferServerProxy.CreateNewChatWithSessionId(sessionId).ConfigureAwait(false);
                if (result.HttpCode == HttpResponseCode.AOk && result.Result != null)
                {
                    var chat = ChatMapper.ToAiChatWindow(result.Result);
                    return (chat, false);
                }
                return (null, false);
            }
            catch (Exception ex)
            {
                this._logger.LogError($"Error creating chat for session {sessionId}: {ex.Message}");
                InfoBoxWPF.ShowError(ex, $"Error creating chat for session {sessionId}:\n {ex.Message}");
                return (null, true);
            }
        }

        /// <summary>
        /// Deployed-agent messages open the deployed-agent dock window. Any other message opens the
        /// insights window only when the current license package covers at least one of the three
        /// AI modules. Either window is activated only when not already visible, and the work is
        /// queued on the UI dispatcher.
        /// </summary>
        private void OpenChatWindowPanel(AiAgentMessage message)
        {
            if (this._isDisposed) return;

            if (message.IsDeployedAgent)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        var isVisible = IdeManager.Instance.IsDockableWindowVisible("SelmerelDeployedAgent");
                        if (!isVisible)
                            IdeManager.Instance.ActivateDockableWindow("SelmerelDeployedAgent", false);
                    }
                    catch (Exception ex)
                    {
                        var errorMsg = $"Error opening deployed agent chat window: {ex.Message}";
                        this._logger.LogError(errorMsg);
                        InfoBoxWPF.Show(errorMsg);
                    }
                }));
                return;
            }

            // The ?. with == true treats a missing license manager as not licensed.
            if (!message.IsDeployedAgent && (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true
                ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) == true ||
                JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        var isVisible = IdeManager.Instance.IsDockableWindowVisible("SelmerelInsights");
                        if (!isVisible)
                            IdeManager.Instance.ActivateDockableWindow("SelmerelInsights", false);

                    }
                    catch (Exception ex)
                    {
                        var errorMsg = $"Error opening insights chat window: {ex.Message}";
                        this._logger.LogError(errorMsg);
                        InfoBoxWPF.Show(errorMsg);
                    }
                }));
            }
        }
    }
}
