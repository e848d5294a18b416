/*
 * A search box built around an inner text box, searchText, and an icon, searchImage. It forwards
 * the inner box's text and typing events and shows a placeholder through the inner box's style. As
 * text is entered it switches the icon and its tooltip between search and clear states. Property
 * setters apply layout and border changes to the named XAML elements at once, so they depend on
 * InitializeComponent having run. The control is its own DataContext so its XAML can bind to
 * BorderThick, and inner-box handlers are attached on Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Localization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls.Search_TextBox
{
    public partial class SearchTextBoxWPF : BaseUserControlWPF, INotifyPropertyChanged
    {
        private const string DefaultInactiveText = "Search...";

        #region Constructors and Event Handlers

        public SearchTextBoxWPF()
        {
            // InactiveText is set before InitializeComponent, while searchText is still null, so
            // its placeholder update returns early. That is why SetPlaceholderText is called again
            // once the XAML exists.
            this.InactiveText = DefaultInactiveText;
            InitializeComponent();
            SetIconTooltip();
            this.Cursor = Cursors.Arrow;
            Loaded += SearchTextBoxWPF_Loaded;
            Unloaded += SearchTextBoxWPF_Unloaded;
            searchImage.Source = IconManager.GetImage(Localizable.Images.InActiveSearch);
            SetPlaceholderText(InactiveText);
            // Runs the BorderThick setter with the field's initial value of 1, which applies the
            // active border brush and a thickness of 1.
            BorderThick = _borderThickness;
            this.DataContext = this; // for data bind borderthick to border element
        }

        private void SearchTextBoxWPF_Loaded(object sender, RoutedEventArgs e)
        {
            searchText.TextChanged += searchText_TextChanged;
            searchText.GotFocus += searchText_GotFocus;
            searchText.LostFocus += searchText_LostFocus;
        }

        private void SearchTextBoxWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            searchText.TextChanged -= searchText_TextChanged;
            searchText.GotFocus -= searchText_GotFocus;
            searchText.LostFocus -= searchText_LostFocus;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handlers are attached directly to the inner box, so they fire on every change, including
        /// changes made by Clear and by the Text setter.
        /// </summary>
        public new event TextChangedEventHandler TextChanged
        {
            add => searchText.TextChanged += value;
            remove => searchText.TextChanged -= value;
        }

        /// <summary>
        /// Subscription is handed straight to the inner box, so this control adds no timing of its
        /// own.
        /// </summary>
        public event EventHandler DelayedTextChanged
        {
            add => searchText.DelayedTextChanged += value;
            remove => searchText.DelayedTextChanged -= value;
        }

        public event EventHandler StartTyping
        {
            add => searchText.StartTyping += value;
            remove => searchText.StartTyping -= value;
        }

        public int MinimumWaitAfterLastKeystroke
        {
            get => searchText.MinimumWaitAfterLastKeystroke;
            set { searchText.MinimumWaitAfterLastKeystroke = value; }
        }
        #endregion

        #region Properties

        public new string Text
        {
            // Hides the placeholder: when the inner text equals InactiveText, for example the
            // default "Search...", callers get an empty string.
            get => (searchText.Text == InactiveText) ? string.Empty : searchText.Text;
            set => searchText.Text = value;
        }

        [Category("Appearance"), DefaultValue(typeof(System.Windows.Media.Color), "GradientInactiveCaption")]
        public System.Windows.Media.Color HoverButtonColor { get; set; }

        [Category("Appearance"), DefaultValue(typeof(System.Windows.Media.Color), "WindowText")]
        public System.Windows.Media.Color ActiveForeColor { get; set; }

        [Category("Appearance"), DefaultValue(typeof(System.Windows.Media.Color), "Window")]
        public System.Windows.Media.Color ActiveBackColor { get; set; }

        [Category("Appearance"), DefaultValue(typeof(System.Windows.Media.Color), "GrayText")]
        public System.Windows.Media.Color InactiveForeColor { get; set; }

        [Category("Appearance"), DefaultValue(typeof(System.Windows.Media.Color), "InactiveBorder")]
        public System.Windows.Media.Color InactiveBackColor { get; set; }

        [Category("Appearance"), DefaultValue(DefaultInactiveText)]
        private string _inactiveText;
        /// <summary>
        /// Each set pushes the new value into the placeholder TextBlock. The stored string is also
        /// what the Text getter compares against.
        /// </summary>
        public string InactiveText
        {
            get => _inactiveText;
            set
            {
                _inactiveText = value;
                SetPlaceholderText(value);
            }
        }

        /// <summary>
        /// Unlike Text, this counts any non-empty inner text as entered, including text that equals
        /// InactiveText.
        /// </summary>
        protected bool TextEntered => !String.IsNullOrEmpty(searchText.Text);

        public new event PropertyChangedEventHandler PropertyChanged;

        private double _borderThickness = 1;
        /// <summary>
        /// Zero or negative values clamp to 0 and use the SearchTextBoxBorderColor resource, so -2
        /// stores 0. Positive values use SearchTextBoxBorderActiveColor. Both keys must exist in
        /// application resources, because FindResource throws when a key is missing.
        /// </summary>
        public double BorderThick
        {
            get
            {
                return this._borderThickness;
            }
            set
            {
                if (value < 0 || value == 0)
                {
                    this._borderThickness = 0;
                    SearchTextBoxMainBorder.BorderBrush = (SolidColorBrush)Application.Current.FindResource("SearchTextBoxBorderColor");
                    SearchTextBoxMainBorder.BorderThickness = new Thickness(this._borderThickness);
                    OnPropertyChanged();
                }
                else
                {
                    this._borderThickness = value;
                    SearchTextBoxMainBorder.BorderThickness = new Thickness(this._borderThickness);
                    SearchTextBoxMainBorder.BorderBrush = (SolidColorBrush)Application.Current.FindResource("SearchTextBoxBorderActiveColor");
                    OnPropertyChanged();
                }
            }
        }

        private bool _increaseHeight = true;
        /// <summary>
        /// Switches between a compact layout (MinHeight 13, icon hidden) and a tall one (MinHeight
        /// 35, icon shown, white border). In the tall case the icon is shown even if ShowImageIcon
        /// is false, and the white brush replaces any brush set by BorderThick. This setter raises
        /// no PropertyChanged.
        /// </summary>
        public bool IncreaseHeight
        {
            get
            {
                return this._increaseHeight;
            }
            set
            {
                this._increaseHeight = value;

                if (!this._increaseHeight)
                {
                    MinHeight = 13;
                    searchImage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MinHeight = 35;
                    SearchTextBoxMainBorder.BorderBrush = Brushes.White;
                    searchImage.Visibility = Visibility.Visible;
                }
            }
        }

        private Boolean _showImageIcon = true;
        /// <summary>
        /// Sets visibility only at the moment of assignment. OnTextChanged reapplies it on each
        /// text change, and when IncreaseHeight is false the icon stays collapsed regardless.
        /// </summary>
        public Boolean ShowImageIcon
        {
            get
            {
                return this._showImageIcon;
            }
            set
            {
                this._showImageIcon = value;
                this.searchImage.Visibility = this._showImageIcon ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged();
            }
        }

        private bool _isImageOnLeft;
        public bool IsImageOnLeft
        {
            get
            {
                return _isImageOnLeft;
            }
            set
            {
                _isImageOnLeft = value;

                if (_isImageOnLeft)
                {
                    // The left margin is 0 when the icon is on the left and 5 otherwise, while the
                    // other sides stay at 3.
                    searchText.SetValue(MarginProperty, new Thickness(0, 3, 3, 3));
                }
                else
                {
                    searchText.SetValue(MarginProperty, new Thickness(5, 3, 3, 3));
                }

                OnPropertyChanged();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Methods

        protected void OnLostFocus(EventArgs e)
        {
        }

        /// <summary>
        /// Runs on each inner text change while the control is loaded. In the tall layout it shows
        /// the Search icon when there is text and InActiveSearch when the box is empty, and in
        /// every case it refreshes the tooltip.
        /// </summary>
        protected void OnTextChanged(EventArgs e)
        {
            if (IncreaseHeight)
            {
                searchImage.Visibility = ShowImageIcon ? Visibility.Visible : Visibility.Collapsed;
                searchImage.Source = TextEntered ? IconManager.GetImage(Localizable.Images.Search) : IconManager.GetImage(Localizable.Images.InActiveSearch);
            }
            else
            {
                searchImage.Visibility = Visibility.Collapsed;
            }
            SetIconTooltip();
        }

        private void SetIconTooltip()
        {
            // The ToolTip is static and shared by all instances, so its text reflects whichever
            // search box updated it last.
            _toolTip.Content = TextEntered ? "Clear Search" : "Search";
            searchImage.ToolTip = _toolTip;
        }

        private void searchImage_Click(object sender, EventArgs e)
        {
            // Clicking the icon clears the box only when text is present, matching the "Clear
            // Search" tooltip. With an empty box the click does nothing.
            if (TextEntered)
            {
                this.Clear();
                this.OnLostFocus(e);
            }
        }

        private void searchText_TextChanged(object sender, EventArgs e)
        {
            this.OnTextChanged(e);
        }

        private void searchText_LostFocus(object sender, RoutedEventArgs e)
        {
            this.OnLostFocus(e);
        }

        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            this.OnGotFocus(e);
        }

        /// <summary>
        /// Setting the inner text raises TextChanged, which resets the icon and tooltip through
        /// OnTextChanged while the control is loaded.
        /// </summary>
        public void Clear()
        {
            searchText.Text = String.Empty;
        }

        private static readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// The placeholder is a TextBlock used as the Visual of a VisualBrush keyed CueBannerBrush
        /// in the inner box's style resources. If the style, the brush or the TextBlock is missing,
        /// the call does nothing.
        /// </summary>
        private void SetPlaceholderText(string placeholderText)
        {
            if (searchText?.Style == null)
            {
                return;
            }

            var brush = searchText?.Style?.Resources["CueBannerBrush"] as VisualBrush;

            if (brush == null)
            {
                return;
            }

            var textBlock = brush?.Visual as TextBlock;

            if (textBlock != null)
                textBlock.Text = placeholderText;
        }

        #endregion
    }
}
