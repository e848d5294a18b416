/*
 * Header control for a grid column that shows an icon for the column's data type. Clicking that
 * icon opens a menu of target types. NamesAndDataType is set once at initialization. That sets the
 * icon and rebuilds the menu, whose enabled items depend on the current type. The chosen item is
 * passed on through OnMenuItemClick. The control is its own DataContext, so the XAML binds
 * directly to NamesAndDataType and ImageSource.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for GridUICreationFilter.xaml
    /// </summary>
    public partial class GridUICreationFilter : BaseUserControlWPF, INotifyPropertyChanged
    {
        public GridUICreationFilter()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        void InitializeContextMenu()
        {
            // Clearing first keeps the menu from collecting duplicate entries if it is rebuilt.
            DataTypeMenu.Items.Clear();
            // String is always enabled. Boolean, Integer, Real and Decimal are disabled for Date
            // columns. Date is enabled only for String or Date columns, so an Integer column
            // cannot be turned into Date. Decimal reuses the Real icon.
            AddMenuItem("String", Localizable.Images.DataprepDataTypeString, true);
            AddMenuItem("Boolean", Localizable.Images.DataprepDataTypeBoolean, NamesAndDataType.DataType != DataType.Date);
            AddMenuItem("Integer", Localizable.Images.DataprepDataTypeInteger,NamesAndDataType.DataType != DataType.Date);
            AddMenuItem("Real", Localizable.Images.DataprepDataTypeReal, NamesAndDataType.DataType != DataType.Date);
            AddMenuItem("Decimal", Localizable.Images.DataprepDataTypeReal, NamesAndDataType.DataType != DataType.Date);
            AddMenuItem("Date", Localizable.Images.DataprepDataTypeDate, NamesAndDataType.DataType == DataType.String || NamesAndDataType.DataType == DataType.Date);
        }

        private void AddMenuItem(string header, string icon, bool isEnabled)
        {
            var menuItem = new MenuItem
            {
                Header = header,
                Icon = new Image { Source = GetImageSource(icon) },
                IsEnabled = isEnabled
            };
            menuItem.Click += MenuItem_Click;
            DataTypeMenu.Items.Add(menuItem);
        }

        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The sender passed on is the clicked MenuItem, so subscribers can read its Header to
            // learn the chosen type.
            OnMenuItemClick?.Invoke(sender, e);
        }

        private ImageSource GetImageSource(string imageKey)
        {
            return IconManager.GetImage(imageKey);           
        }
        
        public NameAndDataType NamesAndDataType
        {
            get
            {
                return this._namesAndDataType;
            }
            // With init, the icon and menu are built once, at object initialization, from the
            // given type.
            init
            {
                this._namesAndDataType = value;
                //fill the menu
                ImageSource = IconManager.GetImage(GetImageKey(this._namesAndDataType.DataType));
                InitializeContextMenu();
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("NamesAndDataType"));
                }
            }
        }

        public ImageSource ImageSource
        {
            get => _imageSource;
            set
            {
                 _imageSource = value;
                // The notification carries the property name, so a binding to ImageSource is
                // refreshed by this event.
                PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(nameof(ImageSource)));
            }
        }

        private NameAndDataType _namesAndDataType;

        private ImageSource _imageSource;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Maps each listed type to its localized image key. For other values the key is built from
        /// the enum name, so a value named X gives "DataTypeX".
        /// </summary>
        public string GetImageKey(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Date:
                    return Localizable.Images.DataprepDataTypeDate;
                case DataType.Integer:
                    return Localizable.Images.DataprepDataTypeInteger;
                case DataType.String:
                    return Localizable.Images.DataprepDataTypeString;
                case DataType.TimeStamp:
                    return Localizable.Images.DataprepDataTypeTimeStamp;
                case DataType.Real:
                    return Localizable.Images.DataprepDataTypeReal;
                case DataType.Boolean:
                    return Localizable.Images.DataprepDataTypeBoolean;
                case DataType.Image:
                    return Localizable.Images.DataprepDataTypeImage;

                case DataType.DateTimeWithOffset:
                    return Localizable.Images.DataprepDataTypeDateTimeWithOffset;             
                
                default:
                    return "DataType" + dataType;
                
            }           
        }

        void ColumnImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var clickedImage = sender as SelmerelDynamicImage;
            if (clickedImage == null)
                return;

            var contextMenu = clickedImage.ContextMenu;
            if (contextMenu == null)
                return;

            // The menu is opened by hand, anchored to the clicked image, and the click is marked
            // handled so it does not reach the grid underneath.
            contextMenu.PlacementTarget = clickedImage;
            contextMenu.IsOpen = true;
            e.Handled = true;
        }


        public event EventHandler OnMenuItemClick; // Event for menu item click

        void ColumnImage_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking this handled stops right-click from opening the menu, so only the left-click
            // handler above opens it.
            e.Handled = true;           
        }
    }
}
