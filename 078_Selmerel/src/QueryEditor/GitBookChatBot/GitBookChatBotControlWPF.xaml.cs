/*
 * Hosts a dockable chat panel that sends a typed question, together with the documentation space
 * chosen in a combo box, to the server and shows the exchange as a stack of message bubbles. On
 * load the spaces are fetched and their titles fill the combo box; the selected title is later
 * mapped back to a space id. A send, from Enter or the send icon, adds the user bubble and a
 * loading placeholder, awaits the answer, replaces the placeholder with it and may add a follow-up
 * prompt. The _isLoadingEnable flag links these steps: it blocks new sends while an answer is
 * pending and decides whether a new bubble gets text or the loading image. Ctrl+mouse wheel
 * changes TextSize, which every message box binds as its font size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Markdown.Xaml;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using Color = System.Windows.Media.Color;

namespace Selmerel.QueryEditor.GitBookChatBot
{
    public partial class GitBookChatBotControlWPF : BaseDockableControlWithBannerWPF, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These controls live in the XAML resource dictionary rather than the visual tree, so
        /// their generated fields are never connected and they are looked up by name in
        /// LoadResourceElements.
        /// </summary>
        private Grid chatBoxTableLayoutPanel;
        private ComboBox versionComboBox;
        /// <summary>
        /// View model set as DataContext; its visibility and icon properties switch between the
        /// home and chat panels, show the input hint and supply the send icons.
        /// </summary>
        private GitBookChatBotControlViewModel viewModel;

        /// <summary>
        /// Spaces from the last server fetch, kept so a selected title can be turned back into its
        /// space id.
        /// </summary>
        private IEnumerable<GitBookSpaceDTO> GitBookSpace { get; set; }
        /// <summary>
        /// Mirrors the text box on every TextChanged, so it becomes empty as soon as the box is
        /// cleared.
        /// </summary>
        private string CurrentMessage { get; set; } = string.Empty;
        /// <summary>
        /// Copy of the question taken before the text box is cleared; the server call reads this
        /// because CurrentMessage is already empty by then.
        /// </summary>
        private string UserMessage { get; set; } = string.Empty;
        /// <summary>
        /// True from the moment the loading placeholder is built until RemoveLoadingPanel runs;
        /// while true, Enter and the send icon do nothing and new bubbles get the loading image
        /// instead of text.
        /// </summary>
        private bool _isLoadingEnable;

        /// <summary>
        /// Font size shared by all message boxes through the TextSize binding.
        /// </summary>
        private double _textSize = 10;

        public GitBookChatBotControlWPF()
        {
            InitializeComponent();
            viewModel = new GitBookChatBotControlViewModel();
            DataContext = viewModel;
            // Must run before RegisterEventHandlers, which attaches handlers to the elements found
            // here and would hit null fields otherwise.
            LoadResourceElements();
            RegisterEventHandlers();
            _isLoadingEnable = false;
        }

        private void LoadResourceElements()
        {
            chatBoxTableLayoutPanel = (Grid)FindResource("chatBoxTableLayoutPanelResource");
            // Resource elements are not in the visual tree and do not inherit a DataContext, so
            // the view model is passed on by hand.
            chatBoxTableLayoutPanel.DataContext = DataContext;
            // Each lookup matches by Name among direct children; a missing name gives null, and
            // the next lookup or the handler wiring then throws.
            chatTextBoxPanel = chatBoxTableLayoutPanel.Children
                .OfType<Grid>()
                .FirstOrDefault(g => g.Name == "chatTextBoxPanel");
            chatTextBox = chatTextBoxPanel.Children
                .OfType<TextBox>()
                .FirstOrDefault(g => g.Name == "chatTextBox");
            sendChatTextIcon = chatTextBoxPanel.Children
                .OfType<System.Windows.Controls.Image>()
                .FirstOrDefault(g => g.Name == "sendChatTextIcon");
            versionComboBox = (ComboBox)FindResource("versionComboBoxResource");
        }

        private void RegisterEventHandlers()
        {
            RenderSize = new Size(800, int.MaxValue);
            Loaded += OnLoad;
            sendChatTextIcon.MouseLeftButtonDown += SendChatTextIconOnMouseLeftButtonDown;
            chatTextBox.PreviewKeyDown += ChatTextBoxOnKeyDown;
            chatTextBox.TextChanged += ChatTextBoxOnTextChanged;
            chatBoxTableLayoutPanel.MouseLeftButtonDown += ChatBoxTableLayoutPanelOnMouseLeftButtonDown;
            versionComboBoxRoundedRectangle.MouseLeftButtonDown += VersionComboBoxRoundedRectangleOnMouseLeftButtonDown;
            chatBoxRoundedRectangle.MouseLeftButtonDown += ChatBoxRoundedRectangleOnMouseLeftButtonDown;
            chatPanelView.PreviewMouseWheel += ChatPanelView_MouseWheel;
        }

        private void ChatPanelView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Ctrl alone counts; Ctrl+Shift or no modifier leaves the wheel to normal
            // scrolling.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                return;
            }

            // Each wheel notch changes the size by exactly one point, whatever the size of Delta.
            double change = e.Delta > 0 ? 1 : -1;
            double newSize = TextSize + change;

            // Bounds are exclusive, so from the default 10 the size can reach 7 to 24; at 24,
            // scrolling up gives 25, which is rejected and leaves the size unchanged.
            if (newSize > 6 && newSize < 25)
            {
                TextSize = newSize;
            }
        }

        public double TextSize
        {
            get => _textSize;
            set
            {
                // Raises PropertyChanged even when the value is unchanged; every message box bound
                // to TextSize then picks up the new size.
                _textSize = value;
                OnPropertyChanged("TextSize");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private async void ChatTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            // Plain Enter sends; Shift+Enter is left to the text box, and a pending answer ignores
            // the key.
            if (e.Key != Key.Enter ||
                Keyboard.Modifiers == ModifierKeys.Shift ||
                _isLoadingEnable)
            {
                return;
            }
            // Marked handled before the await so the Enter keystroke never reaches the text box.
            e.Handled = true;
            try
            {
                await SendUserChatMessage();
            }
            catch (Exception exception)
            {
                // On failure the last chat child, which is the loading placeholder at that point,
                // is removed and the flag is reset so the user can send again.
                RemoveLoadingPanel();
                ToastNotification.ShowError(exception);
            }
        }

        private void ChatBoxTableLayoutPanelOnMouseLeftButtonDown(object sender, EventArgs e)
        {
            chatTextBox?.Focus();
        }

        private void ChatBoxRoundedRectangleOnMouseLeftButtonDown(object sender, EventArgs e)
        {
            chatTextBox?.Focus();
        }

        private void VersionComboBoxRoundedRectangleOnMouseLeftButtonDown(object sender, EventArgs e)
        {
            if (versionComboBox == null)
            {
                return;
            }
            versionComboBox.IsDropDownOpen = !versionComboBox.IsDropDownOpen;
        }

        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree, and each time the
        /// spaces are fetched again and the selection resets to the first title.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            AddDocumentationVersionInComboBox();
        }

        private async void AddDocumentationVersionInComboBox()
        {
            try
            {
                // Runs from async void, so the try/catch is the only place a failed fetch
                // surfaces, as a toast.
                GitBookSpace = await ServerAsync.GetGitBookSpaces();
                UpdateVersionComboBox();
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        private void UpdateVersionComboBox()
        {
            if (GitBookSpace == null)
            {
                return;
            }
            // The combo box holds plain titles; GetCurrentSelectedVersion maps the chosen title
            // back to an id through GitBookSpace.
            versionComboBox.Items.Clear();
            foreach (GitBookSpaceDTO space in GitBookSpace)
            {
                versionComboBox.Items.Add(space.SpaceTitle);
            }
            ResetComboBoxSelectedIndex();
        }

        private void ResetComboBoxSelectedIndex()
        {
            if (versionComboBox == null || versionComboBox.Items.Count <= 0)
            {
                return;
            }
            versionComboBox.SelectedIndex = 0;
        }

        private void ChatTextBoxOnTextChanged(object sender, EventArgs e)
        {
            if (chatTextBox == null)
            {
                return;
            }
            CurrentMessage = chatTextBox.Text;
            // The hint is shown only for an exactly empty box; a box holding only spaces hides it.
            viewModel.ChatTextBlockVisibility = CurrentMessage == string.Empty ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void SendChatTextIconOnMouseLeftButtonDown(object sender, EventArgs e)
        {
            if (_isLoadingEnable)
            {
                return;
            }
            try
            {
                await SendUserChatMessage();
            }
            catch (Exception exception)
            {
                RemoveLoadingPanel();
                ToastNotification.ShowError(exception);
            }
        }

        private async Task SendUserChatMessage()
        {
            // Blank or whitespace-only input sends nothing and builds no bubbles.
            if (string.IsNullOrWhiteSpace(CurrentMessage))
            {
                return;
            }
            
            // Cleared so the user bubble built next gets text rather than the loading image.
            _isLoadingEnable = false;
            // Must be copied before BuildUserChatMessage, whose clearing of the text box empties
            // CurrentMessage through the TextChanged handler.
            UserMessage = CurrentMessage;
            BuildUserChatMessage();
            // Sets the loading flag and adds the placeholder bubble; the await below keeps it
            // shown until the answer arrives.
            BuildAiResponseLoading();
            await BuildAiChatMessage();
            UserMessage = string.Empty;
        }

        private void BuildUserChatMessage()
        {
            // Reads CurrentMessage before ClearChatTextBox empties it.
            BuildChatMessagePanel(CurrentMessage);
            ClearChatTextBox();
        }

        private void BuildChatMessagePanel(string message, bool isUserResponse = true)
        {
            try
            {
                // A build failure becomes a toast and does not stop the calling send sequence.
                BuildChatMessage(message, isUserResponse);
            }
            catch (Exception exception)
            {
                ToastNotification.ShowError(exception);
            }
        }

        
        private void BuildChatMessage(string message, bool isUserResponse)
        {
            // Builds the bubble, its icon and the two-column grid that holds them, gives the grid
            // the chat panel's width, appends it, switches from the home panel to the chat panel
            // if needed and scrolls to the newest message.
            int index = chatPanel.Children.Count + 1;
            RoundedRectangleFlowLayoutPanel roundedChatMessagePanel = GetRoundedChatMessagePanel(index, message, isUserResponse);
            Image icon = CreateIconPictureBox(isUserResponse);
            Grid resultTableLayoutPanel = BuildChatMessageTableLayoutPanel(roundedChatMessagePanel, icon, isUserResponse);
            SetChatMessagePanelWidth(resultTableLayoutPanel);
            AddChatMessagePanelToChatPanel(resultTableLayoutPanel);
            AddChatPanelToMainPanel();
            ScrollToBottom();
        }
        
        private void ScrollToBottom()
        {
            chatPanelView.ScrollToBottom();
        }

        private void ClearChatTextBox()
        {
            if (chatTextBox == null)
            {
                return;
            }
            chatTextBox.Text = string.Empty;
        }

        private void AddChatMessagePanelToChatPanel(FrameworkElement userChatMessageTableLayoutPanel)
        {
            chatPanel.Children.Add(userChatMessageTableLayoutPanel);
        }

        private RoundedRectangleFlowLayoutPanel CreateRoundedFlowLayoutPanel(int index)
        {
            return new RoundedRectangleFlowLayoutPanel()
            {
                CornerRadius = 4,
                Fill = new SolidColorBrush(Colors.LightBlue),
                BorderColor = new SolidColorBrush(Colors.Gray),
                PaddingValue = new Thickness(10),
                MarginValue = new Thickness(10)
            };
        }

        private void SetChatMessagePanelWidth(FrameworkElement tableLayoutPanel)
        {
            tableLayoutPanel.Width = chatPanel.Width;
        }

        private void AddChatPanelToMainPanel()
        {
            // If no child Grid named homePanel exists, the visibility switch is skipped.
            if (!mainPanel.Children.Cast<Grid>().Any(g => g.Name == "homePanel"))
            {
                return;
            }
            viewModel.HomePanelVisibility = Visibility.Collapsed;
            viewModel.ChatPanelVisibility = Visibility.Visible;
        }
        
        private Grid BuildChatMessageTableLayoutPanel(RoundedRectangleFlowLayoutPanel roundedRectangle, Image icon, bool isUserResponse)
        {
            Grid userMessageTableLayoutPanel = CreateChatMessageTableLayoutPanel();

            userMessageTableLayoutPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The user layout puts the icon to the right of the message and the AI layout puts it
            // to the left.
            if (isUserResponse)
            {
                AddUserControlColumns(roundedRectangle, icon, userMessageTableLayoutPanel);
            }
            else
            {
                AddAiControlColumns(roundedRectangle, icon, userMessageTableLayoutPanel);
            }

            return userMessageTableLayoutPanel;
        }

        private static void AddAiControlColumns(
            RoundedRectangleFlowLayoutPanel roundedRectangle,
            Image userIcon,
            Grid userMessageTableLayoutPanel)
        {
            userMessageTableLayoutPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // As the only star column, it takes all width left after the Auto icon column; the 75
            // weight matters only relative to other star columns.
            userMessageTableLayoutPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75, GridUnitType.Star) });
            userMessageTableLayoutPanel.Children.Add(userIcon);
            userMessageTableLayoutPanel.Children.Add(roundedRectangle);
            Grid.SetColumn(userIcon, 0);
            Grid.SetColumn(roundedRectangle, 1);
        }

        private static void AddUserControlColumns(
            RoundedRectangleFlowLayoutPanel roundedRectangle,
            Image userIcon,
            Grid userMessageTableLayoutPanel)
        {
            userMessageTableLayoutPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75, GridUnitType.Star) });
            userMessageTableLayoutPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            userMessageTableLayoutPanel.Children.Add(roundedRectangle);
            userMessageTableLayoutPanel.Children.Add(userIcon);
            Grid.SetColumn(roundedRectangle, 0);
            Grid.SetColumn(userIcon, 1);
        }

        private static Grid CreateChatMessageTableLayoutPanel()
        {
            return new Grid
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top
            };
        }
        
        private RoundedRectangleFlowLayoutPanel GetRoundedChatMessagePanel(int index, string message, bool isUserResponse)
        {
            RoundedRectangleFlowLayoutPanel panel = CreateRoundedFlowLayoutPanel(index);
            // The shared flag, not a parameter, picks the content: during BuildAiResponseLoading
            // it is true and the bubble gets the loading image and a 300 pixel maximum width.
            if (_isLoadingEnable)
            {
                AddLoadingPictureBoxToPanel(panel);
            }
            else
            {
                panel.InnerContent = CreateMessageLabel(message, isUserResponse);
            }

            return panel;
        }

        private void AddLoadingPictureBoxToPanel(RoundedRectangleFlowLayoutPanel panel)
        {
            System.Windows.Controls.Image loadingPictureBox = CreateResponseLoadingImage();
            panel.MaxWidth = 300;
            panel.HorizontalAlignment = HorizontalAlignment.Left;
            panel.InnerContent = loadingPictureBox;
        }

        private RichTextBox CreateMessageLabel(string message, bool isUserResponse)
        {
            RichTextBox richTextBox = new RichTextBox
            {
                FontFamily = new FontFamily("Open Sans"),
                VerticalAlignment = VerticalAlignment.Top,
                Foreground = isUserResponse ? 
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#224385")) :
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#060606")),
                Style = (Style)FindResource("TransparentTextBoxStyle"),
                DataContext = this,
                IsReadOnly = true,
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                FontStyle = FontStyles.Normal
            };
            
            richTextBox.SetBinding(Control.FontSizeProperty, new Binding("TextSize"));

            if (!string.IsNullOrEmpty(message))
            {
               // Non-empty messages are parsed as Markdown into a FlowDocument; empty ones get a
               // single empty paragraph.
               var flowDocument = new Markdown.Xaml.Markdown().Transform(message);
               richTextBox.Document = flowDocument;
            }
            else
            {
               richTextBox.Document.Blocks.Clear();
               richTextBox.Document.Blocks.Add(new Paragraph(new Run(string.Empty)));
            }
            return richTextBox;
        }

        private System.Windows.Controls.Image CreateIconPictureBox(bool isUserResponse)
        {
            return new System.Windows.Controls.Image
            {
                Source = isUserResponse
                    ? IconManager.GetImage(Localizable.Images.UserIcon)
                    : IconManager.GetImage(Localizable.Images.SelmerelAiAssistIcon),
                Stretch = Stretch.Uniform,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                MaxHeight = 20,
                Width = 25
            };
        }
        
        private System.Windows.Controls.Image CreateResponseLoadingImage()
        {
            return new System.Windows.Controls.Image
            {
                Source = IconManager.GetImage(Localizable.Images.ChatbotSkeletonLoader),
                Stretch = Stretch.UniformToFill,
            };
        }

        private void BuildAiResponseLoading()
        {
            // Set before the bubble is built so GetRoundedChatMessagePanel picks the loading
            // image, and it keeps further sends blocked until RemoveLoadingPanel.
            _isLoadingEnable = true;
            BuildChatMessagePanel(string.Empty, isUserResponse: false);
        }

        private async Task BuildAiChatMessage()
        {
            string response = await GenerateAiResponseMessage();
            // Removes the placeholder, which is still the last chat child, before the answer
            // bubble is appended in its place.
            RemoveLoadingPanel();
            BuildChatMessagePanel(response, isUserResponse: false);
            
            // Example: an answer ending in "Which version are you using?" gets no follow-up, while
            // one ending in a full stop gets the follow-up prompt.
            if (!CanAskForAnotherQuestion(response)) return;
            
            BuildChatMessagePanel("Can I assist you with any other question?", isUserResponse: false);
        }

        private bool CanAskForAnotherQuestion(string response)
        {
            // The fallback text from GenerateAiResponseMessage never gets the follow-up prompt.
            if (response.Contains(
                "It sounds like I am not able to answer that. Can you rephrase your question."))return false;
            return !response.EndsWith("?");
        }

        private async Task<string> GenerateAiResponseMessage()
        {
            string response = await GetAiResponse();
            // An empty answer, including the empty string GetAiResponse returns when no space is
            // selected, is replaced by the fallback text.
            if (string.IsNullOrWhiteSpace(response))
            {
                response = "It sounds like I am not able to answer that. Can you rephrase your question.";
            }
            return response;
        }

        private void ClearSessionButton_Click(object sender, RoutedEventArgs e)
        {
            // Removes every bubble and returns to the home panel; clearing the text box also
            // empties CurrentMessage through TextChanged.
            chatPanel.Children.Clear();
            CurrentMessage = string.Empty;
            UserMessage = string.Empty;
            ClearChatTextBox();
            viewModel.HomePanelVisibility = Visibility.Visible;
            viewModel.ChatPanelVisibility = Visibility.Collapsed;
        }

        private void RemoveLoadingPanel()
        {
            _isLoadingEnable = false;
            // Removes whatever child is last, so callers rely on the placeholder still being last;
            // with no children only the flag is reset.
            if (chatPanel.Children.Count == 0)
            {
                return;
            }

            chatPanel.Children.RemoveAt(chatPanel.Children.Count - 1);
        }

        private async Task<string> GetAiResponse()
        {
            string space = GetCurrentSelectedVersion();

            // With no matching space id the server is not called.
            if (string.IsNullOrWhiteSpace(space))
            {
                return string.Empty;
            }
            
            return await ServerAsync.AskQuestionInSpace(UserMessage, space);
        }

        private string GetCurrentSelectedVersion()
        {
            // The lookup uses the title selected in the combo box; if no space has this
            // title, the result is an empty id.
            string selectedValue = versionComboBox?.SelectedItem?.ToString();
            // With duplicate titles the first matching space supplies the id.
            var spaceId = GitBookSpace?.FirstOrDefault(space => space.SpaceTitle == selectedValue)?.SpaceId ?? string.Empty;
            return spaceId;
        }
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is not TextBox textBox) return;

            // Measures the whole text at the box's font and the display's DPI, plus 15 for
            // padding, to size the box to its content.
            double perfectHeight = new FormattedText(textBox.Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                textBox.FontSize, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip).Height + 15;

            // Both bounds are exclusive; a measured height outside them leaves the last height in
            // place, so the box stops growing at its maximum and stops shrinking at its minimum.
            if (perfectHeight > textBox.MinHeight && perfectHeight < textBox.MaxHeight)
            {
                textBox.Height = perfectHeight;
            }
            UpdateSendChatIcon();
        }

        private void UpdateSendChatIcon()
        {
            // Any non-empty text, spaces included, shows the enabled send icon.
            if (!string.IsNullOrEmpty(chatTextBox.Text))
            {
                sendChatTextIcon.Source = viewModel.SendChatIcon;
            }
            else
            {
                sendChatTextIcon.Source = viewModel.SendChatIconDisabled;
            }
        }
    }
}
