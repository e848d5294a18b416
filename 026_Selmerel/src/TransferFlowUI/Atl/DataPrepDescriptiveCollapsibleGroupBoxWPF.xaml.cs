/*
 * Shows one data-prep command as a collapsible box with a title icon, a header line, a formatted
 * description and edit and remove buttons. Assigning CommandInfo subscribes the control to that
 * object's PropertyChanged, and every notification redraws the icon, error tooltip, header, body,
 * selection border, expand state and button visibility. Mouse handlers, attached on Loaded and
 * detached on Unloaded, report clicks through public handler fields and pass along the current
 * CommandInfo. The description passes through a text pipeline: bracketed spans and the outermost
 * quoted span are wrapped in '#' markers, the text is split on spaces outside those markers, and
 * the markers are stripped as the pieces become inlines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Selmerel.BaseControls;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl
{
    public partial class DataPrepDescriptiveCollapsibleGroupBoxWPF : BaseUserControlWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// These are public delegate fields, not events. Each mouse handler below returns without
        /// doing anything when its field is null, and otherwise passes CommandInfo, or the
        /// null-command placeholder when CommandInfo is unset.
        /// </summary>
        public EventHandler<object>? EditButtonWasClicked;
        public EventHandler<object>? CollapseButtonWasClicked;
        public EventHandler<object>? RemoveButtonWasClicked;
        public EventHandler<object>? BoxWasClicked;
        /// <summary>
        /// Set by a double click on ToggleButton. The next EditButtonOnPreviewMouseDown call clears
        /// it and returns without raising EditButtonWasClicked, so that one call is swallowed.
        /// </summary>
        private bool _toggleButtonDoubleClicked;

        public static readonly DependencyProperty CommandInfoProperty = DependencyProperty.Register(
            nameof(CommandInfo),
            typeof(DataPrepUICommandInfo),
            typeof(DataPrepDescriptiveCollapsibleGroupBoxWPF),
            new PropertyMetadata(null, OnCommandInfoChanged));

        public DataPrepUICommandInfo? CommandInfo
        {
            get => (DataPrepUICommandInfo)GetValue(CommandInfoProperty);
            set => SetValue(CommandInfoProperty, value);
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old value to the new one, so only the
        /// current command triggers redraws. Setting null only unsubscribes and leaves the last
        /// rendering on screen.
        /// </summary>
        static void OnCommandInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DataPrepDescriptiveCollapsibleGroupBoxWPF)d;

            if (e.OldValue is DataPrepUICommandInfo oldCommand)
            {
                oldCommand.PropertyChanged -= control.CommandInfo_PropertyChanged;
            }

            if (e.NewValue is DataPrepUICommandInfo newCommand)
            {
                newCommand.PropertyChanged += control.CommandInfo_PropertyChanged;
                control.UpdateControl(newCommand);
            }
        }

        /// <summary>
        /// Redraws everything on any property change of the bound info, whichever property changed.
        /// </summary>
        void CommandInfo_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is DataPrepUICommandInfo info)
            {
                UpdateControl(info);
            }
        }

        /// <summary>
        /// The first steps render from the command itself. The last three read the CommandInfo
        /// property rather than the parameter, and each returns early when that property is null.
        /// </summary>
        private void UpdateControl(DataPrepUICommandInfo commandInfo)
        {
            var atlCommand = commandInfo.Command;

            TitleIcon.Source = AtlCommandImageFactory.GetImageForCommand(atlCommand);

            SetErrorIndicators(atlCommand);
            SetHeaderText(atlCommand);
            SetTextBody(atlCommand.GenerateDetailText());

            SetHighlightBorderIfSelected();
            SetCollapseExpandStateOfRecipe();
            SetVisibilityOfTrayIcons();
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so anything bound
        /// to HasError re-evaluates.
        /// </summary>
        public bool HasError
        {
            get => _HasError;
            set
            {
                _HasError = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Write-only. It sets the HeadingLabel text directly rather than storing a value.
        /// </summary>
        public string? HeaderText
        {
            set => HeadingLabel.Text = value;
        }

        private bool _HasError { get; set; }

        /// <summary>
        /// The normal brush is looked up in resources on each read and is null if the resource is
        /// not a SolidColorBrush. The other two brushes are created anew on every read.
        /// </summary>
        private SolidColorBrush NormalHeaderColorBrush => FindResource("DataRecipeHeaderLabelColor") as SolidColorBrush;
        private SolidColorBrush ErrorHeaderColorBrush => new SolidColorBrush(Color.FromArgb(255, 233, 50, 6));
        private SolidColorBrush SelectedBorderBrush => new SolidColorBrush(Color.FromArgb(255, 40, 144, 221));

        public DataPrepDescriptiveCollapsibleGroupBoxWPF()
        {
            InitializeComponent();
            // Mouse handlers are attached on Loaded and removed on Unloaded, so a control that is
            // removed and re-added gets one fresh set of subscriptions.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SubscribeEvents();
            AddImageIcons();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
        }

        private void SubscribeEvents()
        {
            ExpanderControl.PreviewMouseDown += ExpanderControlPreviewMouseDown;
            // A double click on the expander goes to the edit handler, so it also raises
            // EditButtonWasClicked unless the toggle flag is set.
            ExpanderControl.MouseDoubleClick += EditButtonOnPreviewMouseDown;
            ToggleButton.PreviewMouseDown += ToggleButtonOnPreviewMouseDown;
            ToggleButton.MouseDoubleClick += ToggleButtonOnDoubleClick;
            EditButton.PreviewMouseDown += EditButtonOnPreviewMouseDown;
            RemoveButton.PreviewMouseDown += RemoveButtonOnPreviewMouseDown;
        }

        private void UnsubscribeEvents()
        {
            ExpanderControl.PreviewMouseDown -= ExpanderControlPreviewMouseDown;
            ExpanderControl.MouseDoubleClick -= EditButtonOnPreviewMouseDown;
            ToggleButton.PreviewMouseDown -= ToggleButtonOnPreviewMouseDown;
            ToggleButton.MouseDoubleClick -= ToggleButtonOnDoubleClick;
            EditButton.PreviewMouseDown -= EditButtonOnPreviewMouseDown;
            RemoveButton.PreviewMouseDown -= RemoveButtonOnPreviewMouseDown;
        }

        private void ToggleButtonOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CollapseButtonWasClicked == null) return;
            // A placeholder info replaces a null CommandInfo, so subscribers always receive a
            // non-null argument.
            var commandInfoForClick = CommandInfo ?? DataPrepUICommandInfo.GetNullCommandInfo();
            CollapseButtonWasClicked(this, commandInfoForClick);
        }

        private void EditButtonOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (EditButtonWasClicked == null) return;
            if (_toggleButtonDoubleClicked)
            {
                _toggleButtonDoubleClicked = false;
                return;
            }

            var commandInfoForClick = CommandInfo ?? DataPrepUICommandInfo.GetNullCommandInfo();
            EditButtonWasClicked(this, commandInfoForClick);
        }

        private void ToggleButtonOnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _toggleButtonDoubleClicked = true;
        }

        private void RemoveButtonOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (RemoveButtonWasClicked == null) return;
            var commandInfoForClick = CommandInfo ?? DataPrepUICommandInfo.GetNullCommandInfo();
            RemoveButtonWasClicked(this, commandInfoForClick);
        }

        private void ExpanderControlPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (BoxWasClicked == null) return;
            var commandInfoForClick = CommandInfo ?? DataPrepUICommandInfo.GetNullCommandInfo();
            BoxWasClicked(this, commandInfoForClick);
        }

        private void RotateExpandCollapseIcon()
        {
            // Expanded shows the icon turned 180 degrees; collapsed shows it at 0.
            ToggleRotation.Angle = ExpanderControl.IsExpanded ? 180 : 0;
        }

        private void AddImageIcons()
        {
            RemoveButtonImage.Source = IconManager.GetImage("DataPrepRecipeRemoveIconV2");
            EditButtonImage.Source = IconManager.GetImage("DataPrepRecipeEditIconV2");
        }

        private void SetErrorIndicators(AtlCommand? atlCommand)
        {
            // Sets HasError first so the header's error-colour trigger also clears when a command
            // has no messages; the tooltip is then cleared instead of rebuilt.
            var hasError = atlCommand.Messages.Count != 0;
            HasError = hasError;

            if (!hasError)
            {
                ClearValue(ToolTipService.ToolTipProperty);
                return;
            }

            var errorText = new StringBuilder();

            int errorCount = atlCommand.Messages.Count;

            // Joins the messages with ", " and puts no separator after the last one. For example,
            // messages "A" and "B" give the tooltip "A, B".
            for (int i = 0; i < errorCount; i++)
            {
                var err = atlCommand.Messages[i];
                string seperator = (i + 1 == errorCount) ? string.Empty : ", ";
                errorText.Append($"{err.Message}{seperator}");
            }

            ToolTipService.SetToolTip(this, errorText.ToString());
        }

        private void SetHeaderText(AtlCommand? atlCommand)
        {
            if (atlCommand == null) return;
            var headerText = atlCommand.GenerateHeaderCode();

            // Caps the visible header at 40 characters plus an ellipsis. For example, a
            // 50-character header becomes its first 40 characters followed by "...", 43 in all.
            if (headerText.Length > 40)
            {
                headerText = headerText.Substring(0, 40) + "...";
            }

            HeaderText = headerText;
        }

        private void SetTextBody(string? commandText)
        {
            // Null text becomes empty. Each "\r" gets a trailing space so it becomes its own split
            // point. Brackets are marked before quotes, and both marker passes run before
            // splitting.
            var textReadyToRender = FormatTextForDoubleQuotes(FormatTextForBrackets(commandText?.Replace("\r", "\r ") ?? string.Empty));
            var sentenceWords = GetSplitWords(textReadyToRender);
            CreateFormattedDescriptionText(sentenceWords);
        }

        private void CreateFormattedDescriptionText(List<string> words)
        {
            DescriptionTextBlock.Inlines.Clear();

            foreach (var word in words)
            {
                // Pieces starting with '#' or '@' have every '#' removed and are added as Run
                // objects. All other pieces are added as plain strings. Each piece is followed by
                // a space.
                if (word.StartsWith("#") || word.StartsWith("@"))
                {
                    var formattedWord = RemoveHashWrapping(word);

                    if (formattedWord.StartsWith('"'))
                    {
                        DescriptionTextBlock.Inlines.Add(new Run(formattedWord + " "));
                    }
                    else
                    {
                        DescriptionTextBlock.Inlines.Add(new Run(formattedWord + " "));
                    }
                }
                else
                {
                    DescriptionTextBlock.Inlines.Add(word + " ");
                }
            }
        }

        private static string FormatTextForBrackets(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;

            // Wraps each bracketed span in '#' and then trims trailing periods. For example, "copy
            // [col a] to b." becomes "copy #[col a]# to b".
            return Regex.Replace(text, @"\[([^\]]+)\]", match =>
            {
                if (match.Groups[1].Success)
                {
                    return $"{"#"}{"["}{match.Groups[1].Value}{"]"}{"#"}";
                }

                return match.Value;
            }).TrimEnd('.');
        }

        /// <summary>
        /// Finds the first and last double quote in the text. With fewer than two quotes the text
        /// comes back unchanged.
        /// </summary>
        private static string FormatTextForDoubleQuotes(string input)
        {
            var inputTextBuilder = new StringBuilder(input);

            int index = -1;
            int lastIndex = -1;

            for (int i = 0; i < inputTextBuilder.Length; i++)
            {
                if (inputTextBuilder[i] == '"')
                {
                    if (index == -1)
                    {
                        index = i;
                    }

                    lastIndex = i;
                }
            }

            if (index == -1 || lastIndex == -1 || index == lastIndex)
            {
                return inputTextBuilder.ToString();
            }

            // The +2 offset accounts for the '#' just inserted in front of the first quote, which
            // places the second '#' right after the last quote.
            inputTextBuilder.Insert(index, "#");
            inputTextBuilder.Insert(lastIndex + 2, "#");

            // Turns the quotes between the outer pair into apostrophes and keeps the outer pair.
            // For example, a "x" "y" b becomes a #"x' 'y"# b.
            inputTextBuilder.Replace("\"", "'", index + 2, lastIndex - index - 1);

            return inputTextBuilder.ToString();
        }

        private static List<string> GetSplitWords(string text)
        {
            return GroupHashWrappedStrings(text, ' ').ToList();
        }

        /// <summary>
        /// Splits on the delimiter, except where the delimiter falls between a pair of '#'
        /// characters, since each '#' toggles the state. For example, "a #b c# d" gives "a", "#b
        /// c#" and "d". Consecutive delimiters yield empty pieces, and an unmatched '#' keeps the
        /// rest of the text as one piece.
        /// </summary>
        private static IEnumerable<string> GroupHashWrappedStrings(string input, char delimiter)
        {
            List<string> sentences = [];
            bool hashFound = false;
            int startIndex = 0;

            for (int i = 0; i < input.Length; i++)
            {
                if (input[i].ToString() == "#")
                {
                    hashFound = !hashFound;
                }
                else if (input[i] == delimiter && !hashFound)
                {
                    sentences.Add(input.Substring(startIndex, i - startIndex));
                    startIndex = i + 1;
                }
            }

            sentences.Add(input.Substring(startIndex));
            return sentences.ToArray();
        }

        private static string RemoveHashWrapping(string word)
        {
            var builder = new StringBuilder();

            foreach (var character in word.Where(ch => ch != '#'))
            {
                builder.Append(character);
            }

            return builder.ToString();
        }

        private void SetHighlightBorderIfSelected()
        {
            // The thickness is reset to 0 before the selection check, so a deselected box loses
            // its highlight. The brush is left as it was.
            if (CommandInfo == null) return;
            ExpanderControl.BorderThickness = new Thickness(0);

            if (!CommandInfo.IsSelected) return;

            ExpanderControl.BorderBrush = SelectedBorderBrush;
            ExpanderControl.BorderThickness = new Thickness(1);
        }

        private void SetCollapseExpandStateOfRecipe()
        {
            if (CommandInfo == null) return;

            // The expander shows the opposite of IsCollapsed, and the arrow is then rotated to
            // match.
            ExpanderControl.IsExpanded = !CommandInfo.IsCollapsed;
            RotateExpandCollapseIcon();
        }

        private void SetVisibilityOfTrayIcons()
        {
            if (CommandInfo == null) return;

            // Edit and remove appear only when the box is both selected and expanded. Hidden,
            // unlike Collapsed, keeps their layout space so the header does not shift.
            var isBoxVisible = CommandInfo.IsSelected && !CommandInfo.IsCollapsed;

            EditButton.Visibility = isBoxVisible ? Visibility.Visible : Visibility.Hidden;
            RemoveButton.Visibility = isBoxVisible ? Visibility.Visible : Visibility.Hidden;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The caller's member name fills propertyName, so the HasError setter reports "HasError".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
