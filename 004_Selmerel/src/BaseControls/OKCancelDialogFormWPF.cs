using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Localization;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Window version of the OK/Cancel layout, using DockPanels and an optional ScrollViewer around
    /// the body.
    /// </summary>
    public class OKCancelDialogFormWPF : BaseWindowWpf
    {
        /// <summary>
        /// Initializes a new instance of the OKCancelDialogFormWPF class.
        /// </summary>
        public OKCancelDialogFormWPF()
        {
            // Components are built on Loaded, so the button and panel fields are null until then;
            // UseScrollViewer must be set before loading.
            Loaded += (_, _) => InitializeComponents();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use a ScrollViewer for the form content.
        /// </summary>
        protected bool UseScrollViewer = true;

        /// <summary>
        /// Initializes the components of the form.
        /// </summary>
        protected virtual void InitializeComponents()
        {
            scrollViewer = new ScrollViewer();
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            var grid = new Grid();

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            panelBody = new DockPanel
            {
                Name = "panelBody",
                Background = FindResource("OKCancelDialogBackgroundColor") as SolidColorBrush,
                Margin = new Thickness(5)
            };
	 
            // The row is set even when the ScrollViewer is not used, and row 0 is the default for
            // panelBody as well.
            Grid.SetRow(scrollViewer, 0);

            if (UseScrollViewer)
            {
                scrollViewer.Content = panelBody;
                grid.Children.Add(scrollViewer);
            }
            else
            {
                grid.Children.Add(panelBody);
            }

            panelBotom = new DockPanel
            {
                Name = "panelBotom",
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            Grid.SetRow(panelBotom, 1);
            grid.Children.Add(panelBotom);

            btnButtonCustom = new Button
            {
                Name = "btnButtonCustom",
                Content = "Custom",
                Visibility = Visibility.Collapsed,
                Width = double.NaN,
                MinWidth= 100,
                TabIndex = 0,
                Margin = new Thickness(5)
            };
            btnButtonCustom.Click += btnButtonCustom_Click;
            DockPanel.SetDock(btnButtonCustom, Dock.Right);

            bitmapButtonOK = new Button
            {
                Name = "bitmapButtonOK",
                IsDefault = true,
                Content = "OK",
                Width = double.NaN,
                Margin = new Thickness(5),
                MinWidth = 100,
                TabIndex = 1
            };
            bitmapButtonOK.Click += bitmapButtonOK_Click;
            DockPanel.SetDock(bitmapButtonOK, Dock.Right);

            bitmapButtonCancel = new Button
            {
                Name = "bitmapButtonCancel",
                IsCancel = true,
                Content = "Cancel",
                Width = 100,
                Margin = new Thickness(5),
                TabIndex = 2
            };
            bitmapButtonCancel.Click += bitmapButtonCancel_Click;
            DockPanel.SetDock(bitmapButtonCancel, Dock.Right);

            // Each button is docked right, so the first one added sits furthest right: Cancel,
            // then OK, then Custom to its left.
            panelBotom.Children.Add(bitmapButtonCancel);
            panelBotom.Children.Add(bitmapButtonOK);
            panelBotom.Children.Add(btnButtonCustom);

            // Move the form's child into panelBody if any
            var originalContent = Content;
            Content = grid;
            if (originalContent is UIElement child)
            {
                // A UIElement moves into panelBody directly; other content is hosted in a presenter.
                panelBody.Children.Add(child);
            }
            else if (originalContent != null)
            {
                panelBody.Children.Add(new ContentPresenter { Content = originalContent });
            }

            LocalizeStringsAfterLoading();

            // Focus is taken after the layout is built so keyboard input reaches the new buttons.
            Focus();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button should be shown.
        /// </summary>
        public Visibility ShowCancel
        {
            get => bitmapButtonCancel.Visibility;
            set => bitmapButtonCancel.Visibility = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the custom button should be shown.
        /// </summary>
        public Visibility ShowCustomButton
        {
            get => btnButtonCustom.Visibility;
            set => btnButtonCustom.Visibility = value;
        }

        /// <summary>
        /// Sets the text of the OK button.
        /// </summary>
        public string OKButtonText
        {
            set => bitmapButtonOK.Content = value;
        }

        /// <summary>
        /// Sets the text of the custom button.
        /// </summary>
        public string CustomButtonText
        {
            set => btnButtonCustom.Content = value;
        }

        /// <summary>
        /// Sets the margin of the bottom panel.
        /// </summary>
        public int MarginBottom
        {
            set => panelBotom.Margin = new Thickness(value);
        }

        /// <summary>
        /// Sets the width of the bottom panel.
        /// </summary>
        public int PanelBottomWidth
        {
            // The value passed in is not used; the width is always set to 370.
            set => panelBotom.Width = 370;
        }

        /// <summary>
        /// Sets the height of the bottom panel.
        /// </summary>
        public int PanelBottomHeight
        {
            set => panelBotom.Height = value;
        }

        /// <summary>
        /// Sets the width of the custom button.
        /// </summary>
        public int CustomButtonWidth
        {
            set => btnButtonCustom.Width = value;
        }

        /// <summary>
        /// Sets the text of the cancel button.
        /// </summary>
        public string CancelButtonText
        {
            set => bitmapButtonCancel.Content = value;
        }

        /// <summary>
        /// Handles the click event of the OK button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Setting the Window's DialogResult closes a window opened with ShowDialog.
            DialogResult = true;
        }

        /// <summary>
        /// Handles the click event of the cancel button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Handles the click event of the custom button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        protected virtual void btnButtonCustom_Click(object sender, EventArgs e)
        {
            // Custom closes without setting DialogResult, so ShowDialog returns its default
            // result.
            Close();
        }

        /// <summary>
        /// Localizes strings after loading the form.
        /// </summary>
        protected virtual void LocalizeStringsAfterLoading()
        {
            LocalizeStrings();
            bitmapButtonOK.Content = Localizable.Controls.OKCancelDialogForm_bitmapButtonOK_Text;
            bitmapButtonCancel.Content = Localizable.Controls.OKCancelDialogForm_bitmapButtonCancel_Text;
        }

        /// <summary>
        /// The button used for cancel action.
        /// </summary>
        public Button bitmapButtonCancel;

        /// <summary>
        /// The button used for custom action.
        /// </summary>
        public Button btnButtonCustom;

        /// <summary>
        /// The button used for OK action.
        /// </summary>
        public Button bitmapButtonOK;

        /// <summary>
        /// The panel used for the bottom section.
        /// </summary>
        public DockPanel panelBotom;

        /// <summary>
        /// The panel used for the body section.
        /// </summary>
        public DockPanel panelBody;

        /// <summary>
        /// The scroll view control for the form.
        /// </summary>
        public ScrollViewer scrollViewer;
    }
    
}
