/*
 * Lets a user choose which catalog artifacts back a DevBot, QaBot and ProdBot on the Teams, Slack
 * or Web channel, plus a custom bot, and sends each choice to the server. All state lives in
 * _botAssistantsByChannel, keyed by (BotType, BotChannelEnum). On Loaded, the combo boxes are
 * filled from the catalog, assistants are loaded from the server, and RefreshView copies the
 * dictionary into the controls. User changes flow back the other way: handlers write into the
 * dictionary and, once a drop-down has been opened, call LinkBotAssistantAsync (Teams, one
 * assistant per type) or LinkMultiSelectBotAssistantAsync (Slack and Web, any number), which send
 * the change and reload everything. _modifiedByRefresh stops handlers from writing back while
 * RefreshView sets controls, and _userInteractionInProgress tells user picks apart from picks made
 * in code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel;
using Selmerel.DataContracts;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Enhanced BotDeploymentControlWPF with multi-channel dynamic UI
    /// Supports Teams, Slack, and Web channels with dynamic BotAssistant tuples
    /// </summary>
    public partial class BotDeploymentControlWPF : BaseControl_WPF
    {
        #region Private Fields

        /// <summary>
        /// True only while RefreshView runs, so the control change handlers return at once instead
        /// of writing the values RefreshView is setting back into _botAssistantsByChannel or
        /// calling the server again.
        /// </summary>
        private bool _modifiedByRefresh;
        /// <summary>
        /// Set when a drop-down opens and cleared when a link call finishes or a Teams list
        /// closes, so a selection change only reaches the server after the user has opened a list.
        /// Selection changes made in code while this is false only update local state.
        /// </summary>
        private bool _userInteractionInProgress;

        // Dynamic storage for BotAssistants keyed by (BotType, BotChannel)
        private Dictionary<(BotType botType, BotChannelEnum channel), BotAssistant[]> _botAssistantsByChannel = 
            new Dictionary<(BotType, BotChannelEnum), BotAssistant[]>();

        // Current channel selection
        private string _selectedChannel = "Teams";

        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// The order matters: InitializeComponent creates the named controls the handlers attach
        /// to, and InitializeBotAssistants seeds the dictionary entries the Teams and custom
        /// handlers index with [0]. Server data is only fetched later, in the Loaded handler.
        /// </summary>
        public BotDeploymentControlWPF()
        {
            InitializeComponent();
            InitializeEventHandlers();
            InitializeBotAssistants();
            
            // Set channel icons
            TeamsIcon.Source = IconManager.GetImage(Localizable.Images.Teams48x48);
            SlackIcon.Source = IconManager.GetImage(Localizable.Images.Slack48x48);
            WebIcon.Source = IconManager.GetImage(Localizable.Images.Web48x48);
        }

        /// <summary>
        /// Teams combo boxes react to SelectionChanged, but the Slack and Web multi-select boxes
        /// react only to DropDownClosed. A multi-select change is therefore sent once, when its
        /// list closes, rather than once for each item ticked.
        /// </summary>
        private void InitializeEventHandlers()
        {
            // Teams Channel Events
            DevBotComboBox.SelectionChanged += DevBotComboBox_SelectionChanged;
            DevBotComboBox.DropDownOpened += DevBotComboBox_DropDownOpened;
            // Clearing the flag on close means any selection change made later in code, such as by
            // LoadTemplateAgentsAsync, only updates local state and never reaches the server.
            DevBotComboBox.DropDownClosed += (s, e) => _userInteractionInProgress = false;
            QaBotComboBox.SelectionChanged += QaBotComboBox_SelectionChanged;
            QaBotComboBox.DropDownOpened += QaBotComboBox_DropDownOpened;
            QaBotComboBox.DropDownClosed += (s, e) => _userInteractionInProgress = false;
            ProdBotComboBox.SelectionChanged += ProdBotComboBox_SelectionChanged;
            ProdBotComboBox.DropDownOpened += ProdBotComboBox_DropDownOpened;
            ProdBotComboBox.DropDownClosed += (s, e) => _userInteractionInProgress = false;

            // Custom Bot Events
            CustomBotComboBox.SelectionChanged += CustomBotComboBox_SelectionChanged;
            // These custom bot inputs only update the dictionary entry; nothing is sent until
            // SaveCustomBotButton_Click runs SaveCustomBotAsync.
            AppIdTextBox.TextChanged += AppIdTextBox_TextChanged;
            AppPasswordBox.PasswordChanged += AppPasswordBox_PasswordChanged;
            SaveCustomBotButton.Click += SaveCustomBotButton_Click;

            // URL Events
            DevBotCopyUrlButton.Click += DevBotCopyUrlButton_Click;
            QaBotCopyUrlButton.Click += QaBotCopyUrlButton_Click;
            ProdBotCopyUrlButton.Click += ProdBotCopyUrlButton_Click;
            
            // New toggle-based channel switching is handled via XAML Checked events

            // Slack MultiSelect Events
            DevBotComboBoxSlack.DropDownOpened += DevBotComboBoxSlack_DropDownOpened;
            DevBotComboBoxSlack.DropDownClosed += DevBotComboBoxSlack_DropDownClosed;
            QaBotComboBoxSlack.DropDownOpened += QaBotComboBoxSlack_DropDownOpened;
            QaBotComboBoxSlack.DropDownClosed += QaBotComboBoxSlack_DropDownClosed;
            ProdBotComboBoxSlack.DropDownOpened += ProdBotComboBoxSlack_DropDownOpened;
            ProdBotComboBoxSlack.DropDownClosed += ProdBotComboBoxSlack_DropDownClosed;

            // Web MultiSelect Events
            DevBotComboBoxWeb.DropDownOpened += DevBotComboBoxWeb_DropDownOpened;
            DevBotComboBoxWeb.DropDownClosed += DevBotComboBoxWeb_DropDownClosed;
            QaBotComboBoxWeb.DropDownOpened += QaBotComboBoxWeb_DropDownOpened;
            QaBotComboBoxWeb.DropDownClosed += QaBotComboBoxWeb_DropDownClosed;
            ProdBotComboBoxWeb.DropDownOpened += ProdBotComboBoxWeb_DropDownOpened;
            ProdBotComboBoxWeb.DropDownClosed += ProdBotComboBoxWeb_DropDownClosed;

            // The server loads wait for Loaded, so they run once the control is in the visual tree
            // and the inherited Server and ServerAsync members can be read.
            Loaded += BotDeploymentControlWPF_Loaded;
        }

        /// <summary>
        /// Each Teams key for DevBot, QaBot and ProdBot, and the CustomBot Teams key, gets exactly
        /// one assistant. Handlers index these arrays with [0], and only server groups (never
        /// empty) replace them later. Slack and WebChat start with empty arrays, which
        /// GetArtifactPath reads as an empty path.
        /// </summary>
        private void InitializeBotAssistants()
        {
            // Initialize Teams channel assistants
            _botAssistantsByChannel[(BotType.DevBot, BotChannelEnum.Teams)] = new[]
            {
                new BotAssistant { BotType = BotType.DevBot, BotChannel = BotChannelEnum.Teams }
            };
            
            _botAssistantsByChannel[(BotType.QaBot, BotChannelEnum.Teams)] = new[]
            {
                new BotAssistant { BotType = BotType.QaBot, BotChannel = BotChannelEnum.Teams }
            };
            
            _botAssistantsByChannel[(BotType.ProdBot, BotChannelEnum.Teams)] = new[]
            {
                new BotAssistant { BotType = BotType.ProdBot, BotChannel = BotChannelEnum.Teams }
            };

            // Initialize Slack channel assistants (empty for now, will be populated from context)
            _botAssistantsByChannel[(BotType.DevBot, BotChannelEnum.Slack)] = new BotAssistant[0];
            _botAssistantsByChannel[(BotType.QaBot, BotChannelEnum.Slack)] = new BotAssistant[0];
            _botAssistantsByChannel[(BotType.ProdBot, BotChannelEnum.Slack)] = new BotAssistant[0];

            // Initialize Web channel assistants (empty for now, will be populated from context)
            _botAssistantsByChannel[(BotType.DevBot, BotChannelEnum.WebChat)] = new BotAssistant[0];
            _botAssistantsByChannel[(BotType.QaBot, BotChannelEnum.WebChat)] = new BotAssistant[0];
            _botAssistantsByChannel[(BotType.ProdBot, BotChannelEnum.WebChat)] = new BotAssistant[0];

            // Initialize Custom bot assistant
            _botAssistantsByChannel[(BotType.CustomBot, BotChannelEnum.Teams)] = new[]
            {
                new BotAssistant { BotType = BotType.CustomBot, BotChannel = BotChannelEnum.Teams }
            };
        }

        /// <summary>
        /// This is async void, so any exception not caught inside the two load methods would
        /// surface on the dispatcher. Each load method catches its own errors and reports them
        /// through SetGlobalStatus.
        /// </summary>
        private async void BotDeploymentControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            await LoadTemplateAgentsAsync();
            // This runs after the catalog load so that, when RefreshView selects server paths, the
            // combo boxes and multi-select ItemsSource already hold the artifact list. Run the
            // other way round, SetComboBoxSelection would fall back to the empty item.
            await LoadBotAssistantsAsync();
            // The channel toggles and combo box visibility are set last, from _selectedChannel,
            // which still holds its starting value "Teams" at this point.
            UpdateChannelSelection(); // This will set the initial channel and combobox visibility
            UpdateComboBoxVisibility(); // Ensure only Teams combo boxes are visible initially
        }

        #endregion

        #region Data Loading Methods

        /// <summary>
        /// Builds the artifact list that every picker offers. WorkflowV2 artifacts come first and
        /// Project artifacts after them, concatenated in that order. The method contains no await,
        /// so it runs to completion synchronously inside the Loaded handler.
        /// </summary>
        private async Task LoadTemplateAgentsAsync()
        {
            try
            {
                if (Server == null)
                {
                    SetGlobalStatus("Server connection not available for loading Prompt Agents agents", StatusLevel.Error);
                    return;
                }

                var allArtifacts = Server.GetArtifacts(
                    new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.WorkflowV2 }
                    )
                    .Concat(
                        Server.GetArtifacts(
                            new CatalogArtifactFilter { ArtifactType = CatalogArtifactType.Project }
                        )
                    )
                    .ToList();

                // Populate combo boxes
                DevBotComboBox.Items.Clear();
                QaBotComboBox.Items.Clear();
                ProdBotComboBox.Items.Clear();
                CustomBotComboBox.Items.Clear();
                
                // Add empty option as default
                DevBotComboBox.Items.Add(string.Empty);
                // Index 0 of each single-select box is always this empty entry.
                // SetComboBoxSelection and the SelectedIndex = 0 resets depend on that position
                // meaning no selection.
                QaBotComboBox.Items.Add(string.Empty);
                ProdBotComboBox.Items.Add(string.Empty);
                CustomBotComboBox.Items.Add(string.Empty);

                if (allArtifacts != null)
                {
                    // Add available agents
                    foreach (var artifact in allArtifacts)
                    {
                        DevBotComboBox.Items.Add(artifact.ArtifactPath);
                        QaBotComboBox.Items.Add(artifact.ArtifactPath);
                        ProdBotComboBox.Items.Add(artifact.ArtifactPath);
                        CustomBotComboBox.Items.Add(artifact.ArtifactPath);
                    }
                    
                    // Populate MultiSelect comboboxes with ItemsSource for Slack/Web channels
                    var availableAgentsList = allArtifacts.Select(a => a.ArtifactPath).ToList();
                    // One list instance is shared as ItemsSource by all six multi-select boxes.
                    // Unlike the Teams boxes, these lists carry no empty entry, because an empty
                    // selection is expressed by ticking nothing.
                    DevBotComboBoxSlack.ItemsSource = availableAgentsList;
                    QaBotComboBoxSlack.ItemsSource = availableAgentsList;
                    ProdBotComboBoxSlack.ItemsSource = availableAgentsList;
                    DevBotComboBoxWeb.ItemsSource = availableAgentsList;
                    QaBotComboBoxWeb.ItemsSource = availableAgentsList;
                    ProdBotComboBoxWeb.ItemsSource = availableAgentsList;
                }

                // Set default values (empty string) after loading agents
                DevBotComboBox.SelectedIndex = 0;
                // Each SelectedIndex assignment here raises SelectionChanged while
                // _modifiedByRefresh is false. The handlers therefore write an empty path into the
                // Teams entries and collapse their group boxes, but they send nothing, because no
                // drop-down has been opened yet.
                QaBotComboBox.SelectedIndex = 0;
                ProdBotComboBox.SelectedIndex = 0;
                CustomBotComboBox.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // On failure the combo boxes keep whatever items were added before the exception,
                // and the multi-select boxes may have no ItemsSource, which
                // SetMultiSelectComboBoxSelection then skips.
                SetGlobalStatus($"Error loading prompt agents: {ex.Message}", StatusLevel.Error);
            }
        }

        /// <summary>
        /// Reloads every assistant from the server into the dictionary and repaints the view. It
        /// runs once on Loaded and again after every link, unlink or multi-select update.
        /// </summary>
        private async Task LoadBotAssistantsAsync()
        {
            try
            {
                SetGlobalStatus("Loading bot assistants...", StatusLevel.Info);
                
                if (ServerAsync == null)
                {
                    SetGlobalStatus("Server connection not available", StatusLevel.Error);
                    return;
                }

                // When Result is null, the existing dictionary contents are kept and shown as they
                // are.
                var result = await ServerAsync.GetBotAssistants();
                if (result.Result != null)
                {
                    // Group bot assistants by BotType and BotChannel to support multiple bots per channel
                    var groupedAssistants = result.Result
                        .GroupBy(a => new { a.BotType, a.BotChannel })
                        .ToList();

                    // Populate _botAssistantsByChannel with grouped data
                    foreach (var group in groupedAssistants)
                    {
                        // The anonymous group key becomes the dictionary's tuple key. For example,
                        // two server assistants with (DevBot, Slack) become one two-element array
                        // under that key. Pairs the server does not return keep their current
                        // array, including any local edits.
                        var key = (group.Key.BotType, group.Key.BotChannel);
                        _botAssistantsByChannel[key] = group.ToArray();
                    }

                    // RefreshView pushes the merged dictionary into the controls with
                    // _modifiedByRefresh set, so the combo box handlers it triggers do not loop
                    // back into the server.
                    RefreshView();
                    SetGlobalStatus("Bot assistants loaded successfully", StatusLevel.Success);
                }
                else
                {
                    // Even without server data, the view is repainted from the seeded defaults, so
                    // each Teams picker shows its empty entry.
                    RefreshView();
                    SetGlobalStatus("No existing bot assistants found. Ready to configure new ones.", StatusLevel.Warning);
                }
            }
            catch (Exception ex)
            {
                SetGlobalStatus($"Error loading bot assistants: {ex.Message}", StatusLevel.Error);
            }
        }

        #endregion

        #region Event Handlers

        // Teams Channel Event Handlers
        private async void DevBotComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while RefreshView sets the selection, so a refresh never writes back or
            // re-links.
            if (_modifiedByRefresh) return;

            string selectedPath = DevBotComboBox.SelectedItem?.ToString();
            // A null SelectedItem is stored as an empty string. LinkBotAssistantAsync later reads
            // an empty path as an unlink request rather than a link.
            _botAssistantsByChannel[(BotType.DevBot, BotChannelEnum.Teams)][0].ArtifactPath = selectedPath ?? string.Empty;

            // Show/hide UI elements
            bool hasSelection = !string.IsNullOrWhiteSpace(selectedPath);
            // The group box is shown only for a non-blank path, so choosing the empty entry at
            // index 0 hides it.
            DevBotChannelGroupBox.Visibility = hasSelection ? Visibility.Visible : Visibility.Collapsed;
            
            if (hasSelection)
            {
                // Puts a prompt in the URL box, because URLs are built only when the Web channel
                // is active, by UpdateUrlControlsVisibility.
                DevBotUrlTextBox.Text = "Select Web Channel to generate URL";
            }

            // The flag is read before the await, so only a change that follows DropDownOpened
            // links or unlinks on the server. Changes made in code stop after the local update
            // above.
            if (_userInteractionInProgress)
            {
                await LinkBotAssistantAsync(BotType.DevBot, DevBotChannelGroupBox, DevBotLoaderPanel);
            }
        }

        /// <summary>
        /// Same steps as the DevBot handler, applied to the QaBot Teams entry and its group box,
        /// URL box and loader panel.
        /// </summary>
        private async void QaBotComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_modifiedByRefresh) return;

            string selectedPath = QaBotComboBox.SelectedItem?.ToString();
            // In this control the QA row maps to BotType.QaBot throughout.
            _botAssistantsByChannel[(BotType.QaBot, BotChannelEnum.Teams)][0].ArtifactPath = selectedPath ?? string.Empty;

            // Show/hide UI elements
            bool hasSelection = !string.IsNullOrWhiteSpace(selectedPath);
            QaBotChannelGroupBox.Visibility = hasSelection ? Visibility.Visible : Visibility.Collapsed;
            
            if (hasSelection)
            {
                QaBotUrlTextBox.Text = "Select Web Channel to generate URL";
            }

            if (_userInteractionInProgress)
            {
                await LinkBotAssistantAsync(BotType.QaBot, QaBotChannelGroupBox, QaBotLoaderPanel);
            }
        }

        /// <summary>
        /// Same steps as the DevBot handler, applied to the ProdBot Teams entry and its controls.
        /// </summary>
        private async void ProdBotComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_modifiedByRefresh) return;

            string selectedPath = ProdBotComboBox.SelectedItem?.ToString();
            _botAssistantsByChannel[(BotType.ProdBot, BotChannelEnum.Teams)][0].ArtifactPath = selectedPath ?? string.Empty;

            // Show/hide UI elements
            bool hasSelection = !string.IsNullOrWhiteSpace(selectedPath);
            ProdBotChannelGroupBox.Visibility = hasSelection ? Visibility.Visible : Visibility.Collapsed;
            
            if (hasSelection)
            {
                ProdBotUrlTextBox.Text = "Select Web Channel to generate URL";
            }

            if (_userInteractionInProgress)
            {
                await LinkBotAssistantAsync(BotType.ProdBot, ProdBotChannelGroupBox, ProdBotLoaderPanel);
            }
        }

        // Custom Bot Event Handlers
        private void CustomBotComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only records the choice locally. The custom bot is sent only when SaveCustomBotAsync
            // runs, and it is never linked on selection.
            if (_modifiedByRefresh) return;

            string selectedPath = CustomBotComboBox.SelectedItem?.ToString();
            _botAssistantsByChannel[(BotType.CustomBot, BotChannelEnum.Teams)][0].ArtifactPath = selectedPath ?? string.Empty;
        }

        private void AppIdTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_modifiedByRefresh) return;
            _botAssistantsByChannel[(BotType.CustomBot, BotChannelEnum.Teams)][0].AppId = AppIdTextBox.Text;
        }

        private void AppPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (_modifiedByRefresh) return;
            // The password is held in plain form on the dictionary entry until it is saved, and
            // RefreshView writes it back into the box.
            _botAssistantsByChannel[(BotType.CustomBot, BotChannelEnum.Teams)][0].AppPassword = AppPasswordBox.Password;
        }

        // URL Event Handlers
        private void DevBotCopyUrlButton_Click(object sender, RoutedEventArgs e)
        {
            // All three copy buttons share CopyUrlToClipboard and differ only in which URL box
            // they pass.
            CopyUrlToClipboard(DevBotUrlTextBox);
        }

        private void QaBotCopyUrlButton_Click(object sender, RoutedEventArgs e)
        {
            CopyUrlToClipboard(QaBotUrlTextBox);
        }

        private void ProdBotCopyUrlButton_Click(object sender, RoutedEventArgs e)
        {
            CopyUrlToClipboard(ProdBotUrlTextBox);
        }

        // Channel switching is now handled by the Checked events: TeamsChannelToggle_Checked, SlackChannelToggle_Checked, WebChannelToggle_Checked

        // User interaction handlers
        private void DevBotComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // This marks the next selection change as user-made. The flag stays set until a link
            // call's finally block clears it or the list closes.
            _userInteractionInProgress = true;
        }

        private void QaBotComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Same as the DevBot drop-down handler: it marks the next QaBot selection change as
            // user-made.
            _userInteractionInProgress = true;
        }

        private void ProdBotComboBox_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        #endregion

        #region URL Management

        /// <summary>
        /// Makes the DevBot URL box and copy button visible and enabled, then fills the box. It is
        /// only called from UpdateUrlControlsVisibility, when the Web channel is active and DevBot
        /// has a WebChat path.
        /// </summary>
        private void UpdateDevBotUrlControlsState()
        {
            DevBotUrlTextBox.Visibility = Visibility.Visible;
            DevBotCopyUrlButton.Visibility = Visibility.Visible;
            DevBotCopyUrlButton.IsEnabled = true;

            // Only Web channel URLs are supported
            GenerateUrlForBot(BotType.DevBot, DevBotUrlTextBox);
        }

        /// <summary>
        /// QaBot counterpart of UpdateDevBotUrlControlsState.
        /// </summary>
        private void UpdateQaBotUrlControlsState()
        {
            QaBotUrlTextBox.Visibility = Visibility.Visible;
            QaBotCopyUrlButton.Visibility = Visibility.Visible;
            QaBotCopyUrlButton.IsEnabled = true;

            // Only Web channel URLs are supported
            GenerateUrlForBot(BotType.QaBot, QaBotUrlTextBox);
        }

        /// <summary>
        /// ProdBot counterpart of UpdateDevBotUrlControlsState.
        /// </summary>
        private void UpdateProdBotUrlControlsState()
        {
            ProdBotUrlTextBox.Visibility = Visibility.Visible;
            ProdBotCopyUrlButton.Visibility = Visibility.Visible;
            ProdBotCopyUrlButton.IsEnabled = true;

            // Only Web channel URLs are supported
            GenerateUrlForBot(BotType.ProdBot, ProdBotUrlTextBox);
        }

        /// <summary>
        /// Builds a web chat URL from the first WebChat assistant of the given bot type and the
        /// signed-in user's organization. Any failure, such as a missing key, leaves "Error
        /// generating URL" in the box and an error in the status bar.
        /// </summary>
        private void GenerateUrlForBot(BotType botType, TextBox urlTextBox)
        {
            try
            {
                // Only the first WebChat assistant is used, even when several are linked. Callers
                // reach this line only after GetArtifactPath has found a non-empty array for this
                // key.
                var botAssistant = _botAssistantsByChannel[(botType, BotChannelEnum.WebChat)][0];
                
                if (string.IsNullOrWhiteSpace(botAssistant.ArtifactPath))
                {
                    urlTextBox.Text = "No bot selected";
                    return;
                }

                // The organization is taken from the current user's context on every call, so a
                // URL always reflects the user who is signed in at that moment.
                var organizationUid = JaldaLinContext.Client.UserContext.ToUser();
                
                // Check if organizationId is empty (00000000-0000-0000-0000-000000000000)
                if (organizationUid.OrganizationId == Guid.Empty)
                {
                    // The user's name goes into the box in place of a URL, which leaves nothing
                    // usable to copy.
                    urlTextBox.Text = $"User {organizationUid.Name} is not associated with any organization";
                    return;
                }

                // All arms of GetBaseUrlForBotType return the same base, so every bot type
                // currently shares one prefix.
                string baseUrl = GetBaseUrlForBotType(botType);
                var appId = botAssistant.AppId;
                // The URL is the base, the organization Guid, and the assistant's AppId, joined by
                // slashes. A null AppId interpolates as empty, which leaves a trailing slash.
                var fullUrl = $"{baseUrl}/{organizationUid.OrganizationId}/{appId}";
                
                urlTextBox.Text = fullUrl;
                SetGlobalStatus($"URL generated for {botType}", StatusLevel.Success);
            }
            catch (Exception ex)
            {
                urlTextBox.Text = "Error generating URL";
                SetGlobalStatus($"Error generating URL for {botType}: {ex.Message}", StatusLevel.Error);
            }
        }

        /// <summary>
        /// The switch gives each bot type its own arm, so one type's base can change without
        /// touching the others. The discard arm covers CustomBot and any other value.
        /// </summary>
        private string GetBaseUrlForBotType(BotType botType)
        {
            return botType switch
            {
                BotType.DevBot => "https://bot-webchat.example",
                BotType.QaBot => "https://bot-webchat.example",
                BotType.ProdBot => "https://bot-webchat.example",
                _ => "https://bot-webchat.example"
            };
        }

        /// <summary>
        /// Copies whatever text the given URL box holds, reporting the outcome in the global status
        /// bar.
        /// </summary>
        private void CopyUrlToClipboard(TextBox urlTextBox)
        {
            try
            {
                // Only blank text and this exact prompt string are rejected. Any other text in the
                // box, including the status messages written by GenerateUrlForBot, is copied as it
                // stands.
                if (string.IsNullOrWhiteSpace(urlTextBox.Text) || urlTextBox.Text == "Generated URL will appear here")
                {
                    SetGlobalStatus("No URL to copy", StatusLevel.Warning);
                    return;
                }

                // Clipboard.SetText can throw when another process holds the clipboard. The catch
                // turns that into an error status instead of an unhandled exception.
                Clipboard.SetText(urlTextBox.Text);
                SetGlobalStatus("URL copied to clipboard", StatusLevel.Success);
            }
            catch (Exception ex)
            {
                SetGlobalStatus($"Error copying URL to clipboard: {ex.Message}", StatusLevel.Error);
            }
        }

        #endregion

        #region Bot Assistant Linking/Unlinking

        /// <summary>
        /// async void is needed here because this is an event handler. SaveCustomBotAsync catches
        /// its own errors, so none escape to the dispatcher.
        /// </summary>
        private async void SaveCustomBotButton_Click(object sender, RoutedEventArgs e)
        {
            await SaveCustomBotAsync();
        }

        /// <summary>
        /// Links or unlinks the single Teams assistant of a bot type, chosen by whether its
        /// ArtifactPath is blank. It swaps the group box for the loader panel during the call, then
        /// reloads all assistants. The finally block always hides the loader and clears
        /// _userInteractionInProgress.
        /// </summary>
        private async Task LinkBotAssistantAsync(BotType botType, GroupBox groupBox, StackPanel loaderPanel)
        {
            try
            {
                if (ServerAsync == null)
                {
                    SetGlobalStatus("Server connection not available", StatusLevel.Error);
                    return;
                }

                // The handlers have already written the new path into this entry, so it holds the
                // user's latest selection.
                var botAssistant = _botAssistantsByChannel[(botType, BotChannelEnum.Teams)][0];
                // A non-blank path means link or update; a blank path, from the empty combo entry,
                // means remove the assistant by its Id.
                bool isLinking = !string.IsNullOrWhiteSpace(botAssistant.ArtifactPath);

                // Show loader
                groupBox.Visibility = Visibility.Collapsed;
                // The loader's label is the first TextBlock among its children. A panel without
                // one still shows, just without the Linking or Unlinking text.
                loaderPanel.Visibility = Visibility.Visible;

                // Update loader text
                var loaderText = loaderPanel.Children.OfType<TextBlock>().FirstOrDefault();
                if (loaderText != null)
                {
                    loaderText.Text = isLinking ? "Linking..." : "Unlinking...";
                }

                // Linking sends the whole assistant, including any AppId and AppPassword it holds.
                // Unlinking sends only the Id, taken from the entry the last server load put
                // there.
                Response<bool> result;
                if (isLinking)
                {
                    result = await ServerAsync.UpdateBotAssistantAsync(botAssistant);
                    groupBox.Visibility = Visibility.Visible;
                }
                else
                {
                    result = await ServerAsync.DeleteBotAssistantById(botAssistant.Id);
                    groupBox.Visibility = Visibility.Collapsed;
                }

                // Refresh data
                await LoadBotAssistantsAsync();

                // The == true comparison also treats a null response as failure, so the else
                // branch reports "Unknown error occurred".
                if (result?.Result == true)
                {
                    if (isLinking)
                    {
                        SetGlobalStatus($"{botType} linked to agent successfully", StatusLevel.Success);
                    }
                    else
                    {
                        SetGlobalStatus($"{botType} unlinked from agent successfully", StatusLevel.Success);
                    }
                }
                else
                {
                    // The same "Failed to link" wording is used for a failed unlink.
                    var errorMessage = result?.ErrorInfo?.Message ?? "Unknown error occurred";
                    SetGlobalStatus($"Failed to link {botType}: {errorMessage}", StatusLevel.Error);
                }
            }
            catch (Exception ex)
            {
                SetGlobalStatus($"Error linking {botType}: {ex.Message}", StatusLevel.Error);
            }
            finally
            {
                // Clearing the flag here means the next selection change counts as user-made only
                // if another drop-down is opened first.
                loaderPanel.Visibility = Visibility.Collapsed;
                _userInteractionInProgress = false;
            }
        }

        /// <summary>
        /// Multi-select counterpart of LinkBotAssistantAsync for Slack or WebChat. When any
        /// assistant in the array has a path, all assistants with paths are sent in one
        /// UpdateBotAssistantsAsync call. Otherwise a single placeholder with an empty path is sent
        /// for the pair. Afterwards it reloads everything and clears the interaction flag.
        /// </summary>
        private async Task LinkMultiSelectBotAssistantAsync(BotType botType, BotChannelEnum channel, GroupBox groupBox, StackPanel loaderPanel)
        {
            try
            {
                if (ServerAsync == null)
                {
                    SetGlobalStatus("Server connection not available", StatusLevel.Error);
                    return;
                }

                // A missing key is read as an empty array, which leads to the unlink branch.
                var botAssistants = _botAssistantsByChannel.ContainsKey((botType, channel)) 
                    ? _botAssistantsByChannel[(botType, channel)] 
                    : new BotAssistant[0];
                
                // Linking needs at least one non-blank path. For example, an array whose only path
                // is empty counts as an unlink.
                bool isLinking = botAssistants != null && botAssistants.Length > 0 && botAssistants.Any(a => !string.IsNullOrWhiteSpace(a.ArtifactPath));

                // Show loader
                groupBox.Visibility = Visibility.Collapsed;
                loaderPanel.Visibility = Visibility.Visible;

                // Update loader text
                var loaderText = loaderPanel.Children.OfType<TextBlock>().FirstOrDefault();
                if (loaderText != null)
                {
                    loaderText.Text = isLinking ? "Linking..." : "Unlinking...";
                }

                // This starting value is overwritten in the unlink branch and whenever
                // activeAssistants is non-empty.
                Response<bool> result = new Response<bool> { Result = true }; // Default value

                if (isLinking)
                {
                    // Use the dynamic BotAssistants array
                    var activeAssistants = botAssistants.Where(a => !string.IsNullOrWhiteSpace(a.ArtifactPath)).ToList();
                    // isLinking already guarantees at least one entry with a path, so this filter
                    // only drops blank ones.
                    if (activeAssistants.Any())
                    {
                        result = await ServerAsync.UpdateBotAssistantsAsync(activeAssistants);
                    }
                    groupBox.Visibility = Visibility.Visible;
                }
                else
                {
                    // Send a placeholder BotAssistant with an empty ArtifactPath for this channel
                    var placeholderAssistants = new List<BotAssistant>
                    {
                        new BotAssistant
                        {
                            BotType = botType,
                            BotChannel = channel,
                            ArtifactPath = ""
                        }
                    };
                    // An unlink here goes through the same update call as a link, carrying an
                    // empty ArtifactPath for the (botType, channel) pair instead of an Id to
                    // delete.
                    result = await ServerAsync.UpdateBotAssistantsAsync(placeholderAssistants);
                    
                    groupBox.Visibility = Visibility.Collapsed;
                }

                // Refresh data
                await LoadBotAssistantsAsync();

                // A null response counts as failure, the same as in LinkBotAssistantAsync.
                if (result?.Result == true)
                {
                    if (isLinking)
                    {
                        SetGlobalStatus($"{botType} linked to agents successfully", StatusLevel.Success);
                    }
                    else
                    {
                        SetGlobalStatus($"{botType} unlinked from agents successfully", StatusLevel.Success);
                    }
                }
                else
                {
                    var errorMessage = result?.ErrorInfo?.Message ?? "Unknown error occurred";
                    SetGlobalStatus($"Failed to link {botType}: {errorMessage}", StatusLevel.Error);
                }
            }
            catch (Exception ex)
            {
                SetGlobalStatus($"Error linking {botType}: {ex.Message}", StatusLevel.Error);
            }
            finally
            {
                loaderPanel.Visibility = Visibility.Collapsed;
                _userInteractionInProgress = false;
            }
        }

        /// <summary>
        /// Sends the single CustomBot Teams assistant, with the path, AppId and password gathered
        /// by the input handlers, and reports to the custom bot status line rather than the global
        /// one. It does not reload assistants afterwards.
        /// </summary>
        private async Task SaveCustomBotAsync()
        {
            try
            {
                if (ServerAsync == null)
                {
                    SetCustomBotStatus("Server connection not available", StatusLevel.Error);
                    return;
                }

                // Reads the entry the custom combo box and text inputs have been filling. It
                // always exists, because InitializeBotAssistants seeds it and only server groups
                // replace it.
                var botAssistant = _botAssistantsByChannel[(BotType.CustomBot, BotChannelEnum.Teams)][0];
                
                // Validate required fields
                if (string.IsNullOrWhiteSpace(botAssistant.ArtifactPath))
                {
                    // Only the artifact path is required. AppId and password may be blank and are
                    // sent as they are.
                    SetCustomBotStatus("Please select an Assistant Name for the custom bot", StatusLevel.Error);
                    return;
                }

                SetCustomBotStatus("Saving custom bot...", StatusLevel.Info);

                // Save the Custom BotAssistant using the dynamic array system (consistent with other bot types)
                var customBotAssistants = new List<BotAssistant> { botAssistant };
                // The same list-based update call used for Slack and Web is used here with a
                // one-element list.
                var response = await ServerAsync.UpdateBotAssistantsAsync(customBotAssistants);
                
                if (response.Result == true)
                {
                    SetCustomBotStatus("Custom bot saved successfully", StatusLevel.Success);
                }
                else
                {
                    var errorMessage = response.ErrorInfo?.Message ?? "Unknown error occurred";
                    SetCustomBotStatus($"Failed to save custom bot: {errorMessage}", StatusLevel.Error);
                }
            }
            catch (Exception ex)
            {
                SetCustomBotStatus($"Error saving custom bot: {ex.Message}", StatusLevel.Error);
            }
        }
        #endregion

        #region UI Update Methods

        /// <summary>
        /// Public entry point that repaints the controls from the dictionary without fetching
        /// anything from the server.
        /// </summary>
        public void Refresh()
        {
            RefreshView();
        }

        /// <summary>
        /// Copies _botAssistantsByChannel into every picker, the URL controls and the custom bot
        /// fields. Change events raised by these assignments fire synchronously and return early on
        /// _modifiedByRefresh.
        /// </summary>
        protected override void RefreshView()
        {
            // Set before any control is touched, and reset in finally so that an exception in the
            // middle of a refresh cannot leave every handler disabled.
            _modifiedByRefresh = true;

            try
            {
                // Update Teams channel selections
                SetComboBoxSelection(DevBotComboBox, GetArtifactPath(BotType.DevBot, BotChannelEnum.Teams));
                // Each Teams picker shows only the first assistant's path for its key. A path
                // missing from the catalog list shows as the empty entry.
                SetComboBoxSelection(QaBotComboBox, GetArtifactPath(BotType.QaBot, BotChannelEnum.Teams));
                SetComboBoxSelection(ProdBotComboBox, GetArtifactPath(BotType.ProdBot, BotChannelEnum.Teams));
                SetComboBoxSelection(CustomBotComboBox, GetArtifactPath(BotType.CustomBot, BotChannelEnum.Teams));

                // Update Slack channel MultiSelect selections

                SetMultiSelectComboBoxSelection(DevBotComboBoxSlack, GetArtifactPaths(BotType.DevBot, BotChannelEnum.Slack));
                SetMultiSelectComboBoxSelection(QaBotComboBoxSlack, GetArtifactPaths(BotType.QaBot, BotChannelEnum.Slack));
                SetMultiSelectComboBoxSelection(ProdBotComboBoxSlack, GetArtifactPaths(BotType.ProdBot, BotChannelEnum.Slack));

                // Update Web channel MultiSelect selections
                SetMultiSelectComboBoxSelection(DevBotComboBoxWeb, GetArtifactPaths(BotType.DevBot, BotChannelEnum.WebChat));
                SetMultiSelectComboBoxSelection(QaBotComboBoxWeb, GetArtifactPaths(BotType.QaBot, BotChannelEnum.WebChat));
                SetMultiSelectComboBoxSelection(ProdBotComboBoxWeb, GetArtifactPaths(BotType.ProdBot, BotChannelEnum.WebChat));


                // Update Web channel UI visibility based on current selections
                UpdateUrlControlsVisibility();

                // Update Custom bot fields
                var customKey = (BotType.CustomBot, BotChannelEnum.Teams);
                // The custom entry's AppId and password are written into the inputs. Setting
                // Password raises PasswordChanged, which the flag blocks from writing back.
                if (_botAssistantsByChannel.ContainsKey(customKey) && _botAssistantsByChannel[customKey].Length > 0)
                {
                    var customBot = _botAssistantsByChannel[customKey][0];
                    AppIdTextBox.Text = customBot.AppId ?? string.Empty;
                    // A null password becomes an empty string, because PasswordBox.Password does
                    // not accept null.
                    AppPasswordBox.Password = customBot.AppPassword ?? string.Empty;
                }
                else
                {
                    AppIdTextBox.Text = string.Empty;
                    AppPasswordBox.Password = string.Empty;
                }
            }
            finally
            {
                // Reset even on exception, so later user edits still reach the dictionary.
                _modifiedByRefresh = false;
            }
        }



        /// <summary>
        /// Shows each bot's group box and URL only when the Web channel is active and that bot has
        /// a WebChat path. On Teams or Slack, all three group boxes are collapsed, including any a
        /// Teams selection had shown.
        /// </summary>
        private void UpdateUrlControlsVisibility()
        {
            // _selectedChannel uses "Web", while the enum value for the same channel is
            // BotChannelEnum.WebChat.
            bool isWebChannel = _selectedChannel == "Web";

            // Dev Bot Web Channel
            bool hasDevBotSelection = !string.IsNullOrWhiteSpace(GetArtifactPath(BotType.DevBot, BotChannelEnum.WebChat));
            // For example, on the Web channel with DevBot's first WebChat assistant at path "x",
            // the box is shown and a URL is generated. With no WebChat assistants it stays
            // collapsed.
            DevBotChannelGroupBox.Visibility = hasDevBotSelection && isWebChannel ? Visibility.Visible : Visibility.Collapsed;
            if (hasDevBotSelection && isWebChannel)
            {
                UpdateDevBotUrlControlsState();
            }

            // Service Bot Web Channel
            bool hasQaBotSelection = !string.IsNullOrWhiteSpace(GetArtifactPath(BotType.QaBot, BotChannelEnum.WebChat));
            QaBotChannelGroupBox.Visibility = hasQaBotSelection && isWebChannel ? Visibility.Visible : Visibility.Collapsed;
            if (hasQaBotSelection && isWebChannel)
            {
                UpdateQaBotUrlControlsState();
            }

            // Production Bot Web Channel
            bool hasProdBotSelection = !string.IsNullOrWhiteSpace(GetArtifactPath(BotType.ProdBot, BotChannelEnum.WebChat));
            ProdBotChannelGroupBox.Visibility = hasProdBotSelection && isWebChannel ? Visibility.Visible : Visibility.Collapsed;
            if (hasProdBotSelection && isWebChannel)
            {
                UpdateProdBotUrlControlsState();
            }
        }

        /// <summary>
        /// Selects the given path if the combo box holds it, otherwise the empty entry at index 0.
        /// Because this runs inside RefreshView, falling back to the empty entry does not clear the
        /// path stored in the dictionary.
        /// </summary>
        private void SetComboBoxSelection(SelmerelComboBoxWPF comboBox, string artifactPath)
        {
            if (string.IsNullOrWhiteSpace(artifactPath))
            {
                comboBox.SelectedIndex = 0; // Default to empty option
                return;
            }

            // Contains compares by value against the string items added by
            // LoadTemplateAgentsAsync, so paths must match exactly.
            if (comboBox.Items.Contains(artifactPath))
            {
                comboBox.SelectedItem = artifactPath;
            }
            else
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the first assistant's path for a key, or an empty string when the key is
        /// missing, its array is empty or the path is null. It never returns null.
        /// </summary>
        private string GetArtifactPath(BotType botType, BotChannelEnum channel)
        {
            var key = (botType, channel);
            
            if (_botAssistantsByChannel.ContainsKey(key) && _botAssistantsByChannel[key].Length > 0)
            {
                return _botAssistantsByChannel[key][0].ArtifactPath ?? string.Empty;
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Returns every non-blank path for a key in array order. A missing key or empty array
        /// gives a new empty list, never null.
        /// </summary>
        private List<string> GetArtifactPaths(BotType botType, BotChannelEnum channel)
        {
            var key = (botType, channel);
            
            if (_botAssistantsByChannel.ContainsKey(key) && _botAssistantsByChannel[key].Length > 0)
            {
                // Return ALL non-empty ArtifactPaths from the array
                return _botAssistantsByChannel[key]
                    .Where(a => !string.IsNullOrWhiteSpace(a.ArtifactPath))
                    .Select(a => a.ArtifactPath)
                    .ToList();
            }
            
            return new List<string>();
        }

        /// <summary>
        /// Sets a multi-select box to the given paths, keeping only those present in its
        /// ItemsSource. For example, selected ["a","b"] with items ["b","c"] selects ["b"]. It does
        /// nothing when the box or its ItemsSource is null, for instance if the catalog load
        /// failed.
        /// </summary>
        private void SetMultiSelectComboBoxSelection(MultiSelectComboBox comboBox, List<string> selectedItems)
        {
            if (comboBox?.ItemsSource == null)
                return;

            // Get available items
            var availableItems = comboBox.ItemsSource as IEnumerable<string>;
            // The as cast yields null for an ItemsSource that is not an IEnumerable<string>, and
            // the method then leaves the box unchanged.
            if (availableItems == null)
                return;

            // Filter selected items to only those that exist in available items
            var validSelectedItems = selectedItems.Where(item => availableItems.Contains(item)).ToList();
            // A new list is assigned each time, so the box's previous SelectedItems instance is
            // replaced rather than edited.
            comboBox.SelectedItems = validSelectedItems;
        }

        /// <summary>
        /// Severity for the two status lines. Each level maps to a text colour, and Info falls
        /// through to blue.
        /// </summary>
        private enum StatusLevel
        {
            Info,
            Success,
            Warning,
            Error
        }

        // Global status (bottom of screen)
        private void SetGlobalStatus(string message, StatusLevel level)
        {
            // The status bar holds one message, so each call replaces the previous one. During a
            // link, for example, "Loading bot assistants..." is overwritten by the final result.
            StatusTextBlock.Text = message;
            StatusTextBlock.Foreground = level switch
            {
                StatusLevel.Success => Brushes.Green,
                StatusLevel.Warning => Brushes.Orange,
                StatusLevel.Error => Brushes.Red,
                _ => Brushes.Blue
            };
        }

        // Custom bot status (custom bot section)
        private void SetCustomBotStatus(string message, StatusLevel level)
        {
            // Same colour mapping as SetGlobalStatus, but written to the custom bot section's own
            // text block.
            CustomBotStatusTextBlock.Text = message;
            CustomBotStatusTextBlock.Foreground = level switch
            {
                StatusLevel.Success => Brushes.Green,
                StatusLevel.Warning => Brushes.Orange,
                StatusLevel.Error => Brushes.Red,
                _ => Brushes.Blue
            };
        }



        /// <summary>
        /// The IsChecked check ignores a Checked call that arrives when the toggle is not actually
        /// checked. The other two toggles behave the same way.
        /// </summary>
        private void TeamsChannelToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Only switch if this toggle is checked (other toggles will be unchecked by the UI)
            if (TeamsChannelToggle.IsChecked == true)
            {
                SwitchChannel("Teams");
            }
        }

        private void SlackChannelToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Only switch if this toggle is checked (other toggles will be unchecked by the UI)
            if (SlackChannelToggle.IsChecked == true)
            {
                SwitchChannel("Slack");
            }
        }

        private void WebChannelToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Only switch if this toggle is checked (other toggles will be unchecked by the UI)
            if (WebChannelToggle.IsChecked == true)
            {
                SwitchChannel("Web");
            }
        }

        /// <summary>
        /// Switches to the specified channel and updates the UI accordingly
        /// </summary>
        /// <param name="channel">The channel to switch to: "Teams", "Slack", or "Web"</param>
        private void SwitchChannel(string channel)
        {
            // The early return also stops re-entry. UpdateChannelSelection sets IsChecked, which
            // can raise a toggle's Checked event again, and by then _selectedChannel already holds
            // the new value.
            if (_selectedChannel == channel)
                return; // Already on this channel

            _selectedChannel = channel;
            // The order keeps the view consistent: toggles first, then the visible combo boxes,
            // then the URL group boxes, which depend on _selectedChannel being "Web".
            UpdateChannelSelection();
            UpdateComboBoxVisibility();
            UpdateUrlControlsVisibility();
        }

        /// <summary>
        /// Sets exactly one toggle checked to match _selectedChannel. Any value other than the
        /// three known names leaves the toggles as they were.
        /// </summary>
        private void UpdateChannelSelection()
        {
            switch (_selectedChannel)
            {
                case "Teams":
                    TeamsChannelToggle.IsChecked = true;
                    SlackChannelToggle.IsChecked = false;
                    WebChannelToggle.IsChecked = false;
                    break;
                case "Slack":
                    TeamsChannelToggle.IsChecked = false;
                    SlackChannelToggle.IsChecked = true;
                    WebChannelToggle.IsChecked = false;
                    break;
                case "Web":
                    TeamsChannelToggle.IsChecked = false;
                    SlackChannelToggle.IsChecked = false;
                    WebChannelToggle.IsChecked = true;
                    break;
            }
        }



        /// <summary>
        /// Updates combo box visibility based on selected channel
        /// </summary>
        private void UpdateComboBoxVisibility()
        {
            // Hide all combo boxes first
            DevBotComboBox.Visibility = Visibility.Collapsed;
            DevBotComboBoxSlack.Visibility = Visibility.Collapsed;
            DevBotComboBoxWeb.Visibility = Visibility.Collapsed;
            QaBotComboBox.Visibility = Visibility.Collapsed;
            QaBotComboBoxSlack.Visibility = Visibility.Collapsed;
            QaBotComboBoxWeb.Visibility = Visibility.Collapsed;
            ProdBotComboBox.Visibility = Visibility.Collapsed;
            ProdBotComboBoxSlack.Visibility = Visibility.Collapsed;
            ProdBotComboBoxWeb.Visibility = Visibility.Collapsed;

            // Show appropriate combo boxes based on selected channel
            switch (_selectedChannel)
            {
                // All nine boxes were collapsed above, so an unknown _selectedChannel value leaves
                // none visible.
                case "Teams":
                    DevBotComboBox.Visibility = Visibility.Visible;
                    QaBotComboBox.Visibility = Visibility.Visible;
                    ProdBotComboBox.Visibility = Visibility.Visible;
                    break;
                case "Slack":
                    DevBotComboBoxSlack.Visibility = Visibility.Visible;
                    QaBotComboBoxSlack.Visibility = Visibility.Visible;
                    ProdBotComboBoxSlack.Visibility = Visibility.Visible;
                    break;
                case "Web":
                    DevBotComboBoxWeb.Visibility = Visibility.Visible;
                    QaBotComboBoxWeb.Visibility = Visibility.Visible;
                    ProdBotComboBoxWeb.Visibility = Visibility.Visible;
                    break;
            }
        }

        #endregion

        #region MultiSelect Event Handlers

        // Slack MultiSelect Event Handlers
        private void DevBotComboBoxSlack_DropDownOpened(object sender, EventArgs e)
        {
            // As with the Teams boxes, opening the list marks the upcoming close as user-made, so
            // DevBotComboBoxSlack_DropDownClosed will send the selection.
            _userInteractionInProgress = true;
        }

        /// <summary>
        /// Fires on every close, even when nothing changed, so each open-and-close sends the
        /// current selection to the server again.
        /// </summary>
        private async void DevBotComboBoxSlack_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            // SelectedItems is read at close time, so all ticks made while the list was open go
            // out together.
            var selectedItems = DevBotComboBoxSlack.SelectedItems;
            await UpdateBotAssistantsFromMultiSelect(BotType.DevBot, BotChannelEnum.Slack, selectedItems, DevBotChannelGroupBox, DevBotLoaderPanel);
        }

        /// <summary>
        /// Same pattern for the QaBot Slack box; the ProdBot and Web boxes below follow it too.
        /// </summary>
        private void QaBotComboBoxSlack_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        private async void QaBotComboBoxSlack_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            var selectedItems = QaBotComboBoxSlack.SelectedItems;
            // The QaBot group box and loader panel are shared with the Teams and Web rows for
            // QaBot, so whichever channel is active drives them.
            await UpdateBotAssistantsFromMultiSelect(BotType.QaBot, BotChannelEnum.Slack, selectedItems, QaBotChannelGroupBox, QaBotLoaderPanel);
        }

        private void ProdBotComboBoxSlack_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        private async void ProdBotComboBoxSlack_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            var selectedItems = ProdBotComboBoxSlack.SelectedItems;
            await UpdateBotAssistantsFromMultiSelect(BotType.ProdBot, BotChannelEnum.Slack, selectedItems, ProdBotChannelGroupBox, ProdBotLoaderPanel);
        }

        // Web MultiSelect Event Handlers
        private void DevBotComboBoxWeb_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        private async void DevBotComboBoxWeb_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            // The Web box replaces the WebChat array, so UpdateUrlControlsVisibility and
            // GenerateUrlForBot then read the first new entry for the URL.
            var selectedItems = DevBotComboBoxWeb.SelectedItems;
            await UpdateBotAssistantsFromMultiSelect(BotType.DevBot, BotChannelEnum.WebChat, selectedItems, DevBotChannelGroupBox, DevBotLoaderPanel);
        }

        private void QaBotComboBoxWeb_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        private async void QaBotComboBoxWeb_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            var selectedItems = QaBotComboBoxWeb.SelectedItems;
            await UpdateBotAssistantsFromMultiSelect(BotType.QaBot, BotChannelEnum.WebChat, selectedItems, QaBotChannelGroupBox, QaBotLoaderPanel);
        }

        private void ProdBotComboBoxWeb_DropDownOpened(object sender, EventArgs e)
        {
            _userInteractionInProgress = true;
        }

        private async void ProdBotComboBoxWeb_DropDownClosed(object sender, EventArgs e)
        {
            if (_modifiedByRefresh) return;

            var selectedItems = ProdBotComboBoxWeb.SelectedItems;
            await UpdateBotAssistantsFromMultiSelect(BotType.ProdBot, BotChannelEnum.WebChat, selectedItems, ProdBotChannelGroupBox, ProdBotLoaderPanel);
        }

        /// <summary>
        /// Updates BotAssistants dynamic array based on MultiSelect selections
        /// </summary>
        private async Task UpdateBotAssistantsFromMultiSelect(BotType botType, BotChannelEnum channel, List<string> selectedItems, GroupBox groupBox, StackPanel loaderPanel)
        {
            // Replaces the whole (botType, channel) array with fresh assistants, one per selected
            // path, then links when the change came from the user. New entries carry only type,
            // channel and path, with no Id, AppId or password, until the reload brings back the
            // server copies.
            if (selectedItems == null || selectedItems.Count == 0)
            {
                // No selections - clear all bots for this channel
                _botAssistantsByChannel[(botType, channel)] = new BotAssistant[0];
                // An empty or null selection stores an empty array.
                // LinkMultiSelectBotAssistantAsync reads that as an unlink and sends its
                // placeholder assistant.
                groupBox.Visibility = Visibility.Collapsed;
                // The flag was set by DropDownOpened, so closing a list the user opened always
                // reaches the server. Without that, only the local array changes.
                if (_userInteractionInProgress)
                {
                    await LinkMultiSelectBotAssistantAsync(botType, channel, groupBox, loaderPanel);
                }
                return;
            }

            // Create new BotAssistants for each selected item
            var newBotAssistants = new List<BotAssistant>();
            // For example, selecting ["p1","p2"] gives two assistants, both with this botType and
            // channel, in selection order.
            foreach (var selectedItem in selectedItems)
            {
                newBotAssistants.Add(new BotAssistant
                {
                    BotType = botType,
                    BotChannel = channel,
                    ArtifactPath = selectedItem
                });
            }

            // Update the dynamic array
            _botAssistantsByChannel[(botType, channel)] = newBotAssistants.ToArray();

            // Show group box and link/unlink
            groupBox.Visibility = Visibility.Visible;
            // LinkMultiSelectBotAssistantAsync reloads from the server, which overwrites the
            // freshly built array with whatever the server returns for this pair.
            if (_userInteractionInProgress)
            {
                await LinkMultiSelectBotAssistantAsync(botType, channel, groupBox, loaderPanel);
            }
        }

        #endregion


    }
}
