/*
 * A documentation chat panel that answers typed questions from a documentation space on the
 * server. When the panel loads, it fetches the available spaces and picks the one whose "Version
 * N" title best matches the client version. A sent text message is posted with a date break, and
 * input stays disabled while the server answers from that space. The answer is then added as an
 * agent message, with a follow-up prompt unless it is already a question or the no-answer text.
 * Other handlers restyle the chat on theme changes, refresh the toolbar every 100 ms and surface
 * the "SelmerelInsights" window for licensed AI flow documents; Dispose detaches all of these.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Markdown.Xaml;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ConversationalUI;
using IdeForm = Selmerel.IDE.WPF.IdeForm;

namespace Selmerel.TransferFlowUI.Chat
{
    /// <summary>
    /// Interaction logic for DocumentationChatControlWPF.xaml
    /// </summary>
    public partial class DocumentationChatControlWPF : BaseUserControlWPF, IDisposable
    {
        /// <summary>
        /// These two Author instances are created once in InitializeChatClient, and
        /// AddUserMessageWithTimeBreak tells agent messages apart by comparing references against
        /// _agentAuthor.
        /// </summary>
        private Author _userAuthor;
        private Author _agentAuthor;
        private readonly DispatcherTimer _chatToolbarTimer;
        /// <summary>
        /// Date of the last time break shown; null until the first message, so that message always
        /// gets a break.
        /// </summary>
        private DateTime? _lastDate;
        private bool _isDisposed;
        /// <summary>
        /// True only while the server reply is awaited; the send handler resets it on both success
        /// and failure.
        /// </summary>
        public bool WaitingForAiResponse { get; set; }
        private IEnumerable<GitBookSpaceDTO> GitBookSpace { get; set; }

        public const string AnyOtherQuestionText = "Can I assist you with any other question?";

        public const string NoAiResponseMessage = "It sounds like I am not able to answer that. Can you rephrase your question.";
        /// <summary>
        /// Chosen by LoadGitBookSpace; null means no space was found or loading failed, which makes
        /// every question return a fixed "not available" text.
        /// </summary>
        private string? _selectedSpaceId;
        private readonly string _defaultMessageInputBoxPlaceHolder = "Type a message...    (Use Ctrl+Enter for new line)";


        public DocumentationChatControlWPF()
        {
            InitializeComponent();

            SetupChatTheme();
            // The tick handler that refreshes toolbar enabled states is attached in
            // SetupEventHandlers, which also starts the timer.
            _chatToolbarTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
            DataContext = this;
            SetupEventHandlers();
            SetupToolbar();
            InitializeChatClient();
        }

        private void ThemeManager_CurrentThemeChanged(object? sender, EventArgs e)
        {
            SetupChatTheme();
            // Queued at Loaded priority so the template parts looked up by ToggleChatInputState
            // are searched after the new theme has been processed; it also re-enables input.
            Dispatcher.BeginInvoke(() =>
            {
                ToggleChatInputState();
            }, DispatcherPriority.Loaded);
        }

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
            _chatToolbarTimer.Tick += ChatToolbarTimerTick;
            _chatToolbarTimer.Start();
        }

        private void SetupToolbar()
        {
            var ideManager = IdeManager.Instance;
            var toolbarBuilder = new DocumentationChatToolbarBuilder(this);
            _toolBar.BarManager = ideManager.BarManager;
            toolbarBuilder.Build(_toolBar.CommandLinks);
        }

        private void InitializeChatClient()
        {
            _userAuthor = new Author(MessageSource.User.ToString());
            _agentAuthor = new Author(MessageSource.Agent.ToString());
            ChatBot.CurrentAuthor = _userAuthor;
            NoMessagesPlaceholder.Visibility = Visibility.Visible;
        }

        private void Instance_SelectedDocumentChanged(object? sender, DocumentWindowsEventArgs e)
        {
            // The window is activated only when the selected document is an AI flow document and
            // the license covers at least one of the three AI modules; a null LicenseManager makes
            // each check false.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowAiFlowWpf && (JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiModule()) == true
                                                                                    || JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiTemplateModule()) == true
                                                                                    || JaldaLinContext.Client.LicenseManager?.CurrentPackage.IsItemLicensed(new AiPromptAgentModule()) == true))
            {
                IdeManager.Instance.ActivateDockableWindow("SelmerelInsights", false);
            }
        }

        private void ChatToolbarTimerTick(object? sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(_toolBar.CommandLinks);
        }

        private void ChatBotControl_Loaded(object? sender, RoutedEventArgs e)
        {
            // Removing before adding keeps one subscription when Loaded fires again after an
            // Unloaded, for example when the panel is re-docked; the spaces are also fetched again
            // on each load.
            ChatBot.SendMessage -= ChatBot_MessageSent;
            ChatBot.SendMessage += ChatBot_MessageSent;

            LoadGitBookSpace();
            ChatBot.InputBoxWatermarkContent = _defaultMessageInputBoxPlaceHolder;
        }

        private void ChatBotControl_Unloaded(object? sender, RoutedEventArgs e)
        {
            ChatBot.SendMessage -= ChatBot_MessageSent;
        }

        private async void ChatBot_MessageSent(object? sender, SendMessageEventArgs e)
        {
            try
            {
                // Only text messages are handled; anything else is left to the chat control
                // unhandled.
                if (e.Message is not TextMessage message)
                {
                    return;
                }

                if (!JaldaLinContext.IsUserLoggedIn)
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
                    return;
                }

                // The event is marked handled only after the login check, and the message is then
                // added here as a CustomTextMessage with a time break.
                e.Handled = true;
                NoMessagesPlaceholder.Visibility = Visibility.Collapsed;
                AddUserMessageWithTimeBreak(message.Text, _userAuthor);

                ChatBot.TypingIndicatorVisibility = Visibility.Visible;
                // Input stays disabled until the reply is added or the catch block runs, so a
                // second question cannot be sent while one is pending.
                ToggleChatInputState(false);

                WaitingForAiResponse = true;
                var response = await GenerateAiResponseMessage(message.Text);
                AddUserMessageWithTimeBreak(response, _agentAuthor);
                WaitingForAiResponse = false;
                // Example: a reply ending in "?" or containing NoAiResponseMessage gets no
                // follow-up; any other reply is followed by AnyOtherQuestionText.
                if (CanAskForAnotherQuestion(response))
                {
                    AddUserMessageWithTimeBreak(AnyOtherQuestionText, _agentAuthor);
                }

                ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
                NoMessagesPlaceholder.Visibility = Visibility.Collapsed;
                ToggleChatInputState();
            }
            catch (Exception exception)
            {
                WaitingForAiResponse = false;
                ToggleChatInputState();
                ChatBot.TypingIndicatorVisibility = Visibility.Collapsed;
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Despite the name, this adds messages from either author; the author decides the
        /// isAgentMessage flag passed to CustomTextMessage.
        /// </summary>
        private void AddUserMessageWithTimeBreak(string messageText, Author author)
        {
            var now = DateTime.Now;
            AddTimeBreakIfNeeded(now);

            var isAgentMessage = author == _agentAuthor;
            var customMessage = new CustomTextMessage(author, messageText, now,
                Transfer.AiAgent.AiMessageType.Normal, isAgentMessage);
            ChatBot.AddMessage(customMessage);
        }

        private bool CanAskForAnotherQuestion(string response)
        {
            return !response.Contains(NoAiResponseMessage)
                && !response.EndsWith("?");
        }

        public async Task EndChat()
        {
            // Both the message items and the groups are cleared, and input is re-enabled in case
            // the chat was ended while disabled.
            ChatBot.MessageListItems.Clear();
            ChatBot.MessageGroups.Clear();
            ToggleChatInputState();
            NoMessagesPlaceholder.Visibility = Visibility.Visible;
        }

        private async Task<string> GenerateAiResponseMessage(string userMessage)
        {
            var response = await GetAiResponse(userMessage);

            // An empty or whitespace reply from the server becomes NoAiResponseMessage, which also
            // suppresses the follow-up question.
            if (string.IsNullOrWhiteSpace(response))
            {
                response = NoAiResponseMessage;
            }

            return response;
        }

        /// <summary>
        /// async void, so callers cannot await it; a question sent before it finishes sees no space
        /// and gets the "not available" reply.
        /// </summary>
        private async void LoadGitBookSpace()
        {
            try
            {
                GitBookSpace = await ServerAsync.GetGitBookSpaces();
                _selectedSpaceId = DetermineOptimalSpaceId();

                if (string.IsNullOrEmpty(_selectedSpaceId))
                {
                    ToastNotification.ShowWarning("No suitable documentation version found for your client version.");
                }
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError("Failed to load documentation versions: " + ex.Message);
                _selectedSpaceId = null;
            }
        }

        /// <summary>
        /// Determines the optimal documentation space ID based on the client version
        /// </summary>
        /// <returns>SpaceId string or null if no suitable space found</returns>
        private string? DetermineOptimalSpaceId()
        {
            // A null or empty space list yields null here, and LoadGitBookSpace then shows the
            // warning toast.
            if (GitBookSpace == null || !GitBookSpace.Any())
            {
                return null;
            }

            try
            {
                var clientVersion = GetCurrentClientVersion();

                if (clientVersion == null)
                {
                    // A null client version goes straight to the latest-space fallback, which can
                    // still return the first space whose title does not parse.
                    return GetLatestAvailableSpaceId();
                }

                var selectedSpace = FindOptimalDocumentationSpace(clientVersion);
                // If FindOptimalDocumentationSpace finds no space with a parsable title, the
                // result is null; the latest-space fallback is not tried on this path.
                return selectedSpace?.SpaceId;
            }
            catch (Exception ex)
            {
                ToastNotification.ShowError("Error determining documentation version: " + ex.Message);
                return GetLatestAvailableSpaceId();
            }
        }

        /// <summary>
        /// Gets the current client version
        /// </summary>
        private Version? GetCurrentClientVersion()
        {
            try
            {
                // Traced: "11.2" fails int.TryParse because of the dot, then Version.TryParse
                // gives 11.2; a bare "11" would give 11.0 through the first branch.
                var currentSelmerelVersion = "11.2";
                
                if (!string.IsNullOrWhiteSpace(currentSelmerelVersion))
                {
                    if (int.TryParse(currentSelmerelVersion, out int majorVersion))
                    {
                        return new Version(majorVersion, 0);
                    }

                    if (Version.TryParse(currentSelmerelVersion, out var parsedVersion))
                    {
                        return parsedVersion;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the optimal documentation space based on client version
        /// </summary>
        private GitBookSpaceDTO? FindOptimalDocumentationSpace(Version clientVersion)
        {
            // Matching uses only the major part. Example for client 11.2: with titles "Version 10"
            // and "Version 11.1", the 11.1 space wins in the first step. With "Version 9" and
            // "Version 12", the second step picks 9. With only "Version 12", the last step picks
            // 12.
            var availableSpaces = GitBookSpace.ToList();

            // First try to find an exact major version match
            var exactMajorVersionMatch = availableSpaces.FirstOrDefault(space =>
                TryParseVersionFromSpaceTitle(space.SpaceTitle, out var spaceVersion) &&
                spaceVersion.Major == clientVersion.Major);

            if (exactMajorVersionMatch != null)
            {
                return exactMajorVersionMatch;
            }

            // If no exact major version match, find the highest major version that is <= client version
            var compatibleMajorVersionMatch = availableSpaces
                .Where(space => TryParseVersionFromSpaceTitle(space.SpaceTitle, out var spaceVersion) &&
                                spaceVersion.Major <= clientVersion.Major)
                .OrderByDescending(space =>
                {
                    TryParseVersionFromSpaceTitle(space.SpaceTitle, out var version);
                    return version.Major;
                })
                .FirstOrDefault();

            if (compatibleMajorVersionMatch != null)
            {
                return compatibleMajorVersionMatch;
            }

            // If still no match found, fall back to the latest available version
            return availableSpaces
                .Where(space => TryParseVersionFromSpaceTitle(space.SpaceTitle, out _))
                .OrderByDescending(space =>
                {
                    TryParseVersionFromSpaceTitle(space.SpaceTitle, out var version);
                    return version.Major;
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Attempts to parse version number from space title
        /// </summary>
        /// <param name="spaceTitle">The space title to parse</param>
        /// <param name="version">The parsed version</param>
        /// <returns>True if parsing was successful</returns>
        private bool TryParseVersionFromSpaceTitle(string spaceTitle, out Version version)
        {
            // Assigned up front because an out parameter must be set on every path, including the
            // false returns.
            version = new Version();

            try
            {
                // Example: "Docs Version 11" captures "11", which becomes "11.0" because
                // Version.Parse needs at least two parts. "Version 11.1.2" parses as is, and a
                // title without the word "Version" returns false.
                var versionMatch = System.Text.RegularExpressions.Regex.Match(
                    spaceTitle,
                    @"Version\s+(\d+(?:\.\d+)*)",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                if (versionMatch.Success)
                {
                    var versionString = versionMatch.Groups[1].Value;
                    if (!versionString.Contains('.'))
                    {
                        versionString += ".0";
                    }

                    // More than four parts or a number too large for Int32 makes Version.Parse
                    // throw, and the catch turns that into false.
                    version = Version.Parse(versionString);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the latest available space ID as fallback
        /// </summary>
        private string? GetLatestAvailableSpaceId()
        {
            try
            {
                // Picks the highest major among parsable titles; if none parse, it falls back to
                // the first space in the list, and null when the list itself is null.
                return GitBookSpace?
                    .Where(space => TryParseVersionFromSpaceTitle(space.SpaceTitle, out _))
                    .OrderByDescending(space =>
                    {
                        TryParseVersionFromSpaceTitle(space.SpaceTitle, out var version);
                        return version.Major;
                    })
                    .FirstOrDefault()?.SpaceId ?? GitBookSpace?.FirstOrDefault()?.SpaceId;
            }
            catch
            {
                return GitBookSpace?.FirstOrDefault()?.SpaceId;
            }
        }

        private void ToggleChatInputState(bool isEnable = true)
        {
            // The template parts are looked up by name; before the template is applied, either can
            // be missing, and the method then changes nothing.
            var sendButton = ChatBot.Template.FindName("SendButton", ChatBot) as RadButton;
            var inputBox = ChatBot.Template.FindName("PART_InputBox", ChatBot) as RadWatermarkTextBox;

            if (sendButton is null || inputBox is null)
            {
                return;
            }

            // Both controls always share one enabled state, and focus returns to the input box
            // only when enabling.
            inputBox.IsEnabled = sendButton.IsEnabled = isEnable;

            if (inputBox.IsEnabled)
            {
                inputBox.Focus();
            }
        }


        private void AddTimeBreakIfNeeded(DateTime messageTime)
        {
            // A break is added only when the calendar day changes, and _lastDate moves only then,
            // so every message on the same day shares one break.
            if (_lastDate.HasValue &&
                messageTime.Date == _lastDate.Value.Date)
            {
                return;
            }

            var label = GetDateLabel(messageTime);
            ChatBot.AddTimeBreak(label);
            _lastDate = messageTime;
        }

        private string GetDateLabel(DateTime date)
        {
            if (date.Date == DateTime.Today)
            {
                return "Today";
            }

            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return "Yesterday";
            }

            // Older dates use a fixed en-US format showing weekday, month name and a two-digit
            // day, whatever the user's culture.
            return date.ToString("dddd, MMMM dd", new CultureInfo("en-US"));
        }
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // The flag is set before detaching, so a second Dispose returns early even if a line
            // below throws.
            _isDisposed = true;
            _chatToolbarTimer.Stop();

            Loaded -= ChatBotControl_Loaded;
            Unloaded -= ChatBotControl_Unloaded;
            IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
            _chatToolbarTimer.Tick -= ChatToolbarTimerTick;
            ChatBot.SendMessage -= ChatBot_MessageSent;
        }

        private void MarkdownRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is RichTextBox richTextBox)
            {
                if (richTextBox.DataContext is CustomTextMessage customMessage)
                {
                    try
                    {
                        // Each message's text is converted from Markdown when its box loads; if
                        // conversion throws, the raw text is shown as a single plain paragraph.
                        var flowDocument = new Markdown.Xaml.Markdown().Transform(customMessage.Text);
                        richTextBox.Document = flowDocument;
                    }
                    catch
                    {
                        richTextBox.Document = new FlowDocument(new Paragraph(new Run(customMessage.Text)));
                    }
                }
            }
        }



        /// <summary>
        /// Gets the selected documentation space ID or a default one.
        /// </summary>
        /// <returns>SpaceId string for the documentation space.</returns>
        private string GetSelectedSpaceId()
        {
            return _selectedSpaceId ?? string.Empty;
        }

        /// <summary>
        /// Gets an Ai Response for the <paramref name="userMessage"/>.
        /// </summary>
        /// <param name="userMessage">The question asked by the user.</param>
        /// <returns>The response text.</returns>
        private async Task<string> GetAiResponse(string userMessage)
        {
            // A null id becomes empty here, so GetAiResponse answers with a fixed text and never
            // calls the server.
            var spaceId = GetSelectedSpaceId();
            if (string.IsNullOrWhiteSpace(spaceId))
            {
                return "Documentation version not available. Please try again later.";
            }

            // The server reply is returned unchanged; GenerateAiResponseMessage replaces a blank
            // one.
            var response = await ServerAsync.AskQuestionInSpace(userMessage, spaceId);

            return response;
        }

    }

    /// <summary>
    /// Adds one toolbar link, whose command is built with the owning chat control so it can act on
    /// that panel.
    /// </summary>
    internal class DocumentationChatToolbarBuilder : ToolBarBuilderBase
    {
        private DocumentationChatControlWPF DocumentationChatControl;
        public DocumentationChatToolbarBuilder(DocumentationChatControlWPF documentationChatControl)
        {
            DocumentationChatControl = documentationChatControl;
        }
        public void Build(UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commands)
        {
            commands.Add(MakeLink(new EndDocumentationChat(DocumentationChatControl)));
        }
    }
}
