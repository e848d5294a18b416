using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Localization;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Base user control that wraps its existing Content in a scrolling body panel with Custom, OK
    /// and Cancel buttons underneath.
    /// </summary>
    public abstract class OkCancelDialogControlWPF : BaseUserControlWPF
    {
        public delegate void OkCancelDecisionMade();
        public OkCancelDecisionMade OnOkCancelDecisionMade;
        
        /// <summary>
        /// Initializes a new instance of the OkCancelDialogControlWPF class.
        /// </summary>
        protected OkCancelDialogControlWPF()
        {
            // Layout is built on Loaded, so the button and panel fields, and every property that
            // uses them, are null until the control has loaded.
            Loaded += (_, _) => { if (PanelBody == null) InitializeComponents(); };
        }

        /// <summary>
        /// Initializes the components of the control.
        /// </summary>
        private void InitializeComponents()
        {
            var scrollViewer = new ScrollViewer();
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            
            var grid = new Grid();
            // The first row takes the remaining space and the second sizes to the buttons, keeping
            // them below the body.
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Initialize panelBody
            PanelBody = new StackPanel
            {
                Name = "panelBody",
                Background = Brushes.White,
                Margin = new Thickness(5)
            };
            grid.Children.Add(PanelBody);

            // Initialize panelBottom
            PanelBotom = new StackPanel
            {
                Name = "panelBotom",
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Grid.SetRow(PanelBotom, 1);
            grid.Children.Add(PanelBotom);

            // Initialize custom button
            BtnButtonCustom = new Button
            {
                Name = "btnButtonCustom",
                Content = "Custom",
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(5)
            };
            BtnButtonCustom.Click += btnButtonCustom_Click;
            // Buttons are added in the order Custom, OK, Cancel, so they run left to right in that
            // order inside the right-aligned panel.
            PanelBotom.Children.Add(BtnButtonCustom);

            // Initialize OK button
            BitmapButtonOk = new Button
            {
                Name = "bitmapButtonOK",
                IsDefault = true,
                Content = "OK",
                Width = 100,
                Margin = new Thickness(5)
            };
            BitmapButtonOk.Click += bitmapButtonOK_Click;
            PanelBotom.Children.Add(BitmapButtonOk);

            // Initialize cancel button
            BitmapButtonCancel = new Button
            {
                Name = "bitmapButtonCancel",
                IsCancel = true,
                Content = "Cancel",
                Width = 100,
                Margin = new Thickness(5)
            };
            BitmapButtonCancel.Click += bitmapButtonCancel_Click;
            PanelBotom.Children.Add(BitmapButtonCancel);

            scrollViewer.Content = grid;

            // Move the control's child into panelBody if any
            var originalContent = Content;
            Content = scrollViewer;
            if (originalContent is UIElement child)
            {
                PanelBody.Children.Add(child);
            }
            else if (originalContent != null)
            {
                PanelBody.Children.Add(new ContentPresenter { Content = originalContent });
            }

            // Runs after the buttons exist, because it overwrites the OK and Cancel captions with
            // localized text.
            LocalizeStringsAfterLoading();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button should be shown.
        /// </summary>
        public Visibility ShowCancel
        {
            get => BitmapButtonCancel.Visibility;
            set => BitmapButtonCancel.Visibility = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the custom button should be shown.
        /// </summary>
        public Visibility ShowCustomButton
        {
            get => BtnButtonCustom.Visibility;
            set => BtnButtonCustom.Visibility = value;
        }

        /// <summary>
        /// Sets the text of the OK button.
        /// </summary>
        public string OKButtonText
        {
            set => BitmapButtonOk.Content = value;
        }

        /// <summary>
        /// Sets the text of the custom button.
        /// </summary>
        public string CustomButtonText
        {
            set => BtnButtonCustom.Content = value;
        }

        /// <summary>
        /// Sets the margin of the bottom panel.
        /// </summary>
        public int MarginBottom
        {
            set => PanelBotom.Margin = new Thickness(value);
        }

        /// <summary>
        /// Sets the width of the bottom panel.
        /// </summary>
        public int PanelBottomWidth
        {
            // The value passed in is not used; the width is always set to 370.
            set => PanelBotom.Width = 370;
        }

        /// <summary>
        /// Sets the height of the bottom panel.
        /// </summary>
        public int PanelBottomHeight
        {
            set => PanelBotom.Height = value;
        }

        /// <summary>
        /// Sets the width of the custom button.
        /// </summary>
        public int CustomButtonWidth
        {
            set => BtnButtonCustom.Width = value;
        }

        /// <summary>
        /// Sets the text of the cancel button.
        /// </summary>
        public string CancelButtonText
        {
            set => BitmapButtonCancel.Content = value;
        }

        /// <summary>
        /// Handles the click event of the OK button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // The Custom button also sets DialogResult to true, so callers cannot tell it from OK
            // by this flag alone.
            DialogResult = true;
            DecisionMade();
        }

        /// <summary>
        /// Handles the click event of the cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
            DecisionMade();
        }

        /// <summary>
        /// Handles the click event of the custom button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void btnButtonCustom_Click(object sender, EventArgs e)
        {
            DialogResult = true;
            DecisionMade();
        }

        /// <summary>
        /// Every button raises OnOkCancelDecisionMade after DialogResult is set, so listeners read
        /// the final value.
        /// </summary>
        private void DecisionMade()
        {
            OnOkCancelDecisionMade?.Invoke();
        }

        /// <summary>
        /// Localizes strings after loading the control.
        /// </summary>
        protected void LocalizeStringsAfterLoading()
        {
            LocalizeStrings();
            BitmapButtonOk.Content = Localizable.Controls.OKCancelDialogForm_bitmapButtonOK_Text;
            BitmapButtonCancel.Content = Localizable.Controls.OKCancelDialogForm_bitmapButtonCancel_Text;
        }

        /// <summary>
        /// The button used for cancel action.
        /// </summary>
        public Button BitmapButtonCancel;

        /// <summary>
        /// The button used for custom action.
        /// </summary>
        public Button BtnButtonCustom;

        /// <summary>
        /// The button used for OK action.
        /// </summary>
        public Button BitmapButtonOk;

        /// <summary>
        /// The panel used for the bottom section.
        /// </summary>
        public StackPanel PanelBotom;

        /// <summary>
        /// The panel used for the body section.
        /// </summary>
        public StackPanel PanelBody;

        /// <summary>
        /// Gets or sets a value indicating whether the dialog was successful.
        /// </summary>
        public bool DialogResult { get; set; }
    }
}
