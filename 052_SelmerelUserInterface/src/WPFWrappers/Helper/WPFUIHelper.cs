/*
 * Static helpers that turn bar command data into WPF ribbon and menu pieces. AddPopupMenu walks a
 * command-link tree, builds MenuItemCommand entries and recurses into composite commands to make
 * submenus. GetMenuFromListString builds flat menus whose entries share one click handler.
 * ToWpfImage converts a System.Drawing image into a frozen BitmapImage by way of a PNG stream.
 * ParseKeyGesture and CheckIfGestureEqual turn shortcut strings into KeyGestures and compare them.
 * MenuItemCommand uses that comparison to skip a gesture the main window already binds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.Ribbon;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.BackstageTab;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.Commands;
using MenuItem = System.Windows.Controls.MenuItem;
using Image = System.Drawing.Image;
using ContextMenu = System.Windows.Controls.ContextMenu;
using System.Windows;
using System.Windows.Controls.Primitives;
using CheckBox = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.CheckBox;
using ComboBox = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ComboBox;
using TextBox = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.TextBox;
using GroupBox = System.Windows.Controls.GroupBox;
using Button = System.Windows.Controls.Button;
using Menu = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Menu;
using RadioButton = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.RadioButton;
using Separator = System.Windows.Controls.Separator;

namespace Selmerel.UserInterface.WPFWrappers.Helper
{
    public class WPFUIHelper
    {
        /// <summary>
        /// When contextMenu is given, it is filled and the method returns null. Only when no
        /// contextMenu is given does the method create, fill and return a new Menu with small item
        /// variants.
        /// </summary>
        public static Menu AddPopupMenu(ISelmerelBarCommandLinkCollection commandLinks, ContextMenu contextMenu = null, RoutedEventHandler submenuOpened = null)
        {
            Menu menu = null;
            if (contextMenu == null)
            {
                menu = new Menu();
                menu.ItemVariantSize = VariantSize.Small;
            }

            AddItems(commandLinks);

            return menu;

            // This local function recurses through the tree. menuItemCommand is null at the top
            // level, where items go into menu or contextMenu; at deeper levels it is the parent
            // entry. A link with BeginAGroup places a separator just before its own item, at
            // whatever level that item sits.
            void AddItems(ISelmerelBarCommandLinkCollection links, MenuItemCommand menuItemCommand = null)
            {
                foreach (var selmerelBarCommandLink in links)
                {
                    if (selmerelBarCommandLink.BeginAGroup)
                    {
                        if (menuItemCommand == null)
                        {
                            if (menu != null)
                            {
                                menu.Items.Add(new Separator());
                            }
                            else
                            {
                                contextMenu.Items.Add(new Separator());
                            }
                        }
                        else
                        {
                            menuItemCommand.Items.Add(new Separator());
                        }
                    }
                   
                        var menuItem = new MenuItemCommand(selmerelBarCommandLink);

                        // A composite command's children are added to its entry before the entry
                        // is attached to its parent, so the whole submenu already exists when the
                        // parent receives it. The submenuOpened handler is registered only on
                        // entries that have children.
                        if (selmerelBarCommandLink.CommandCore is ISelmerelCompositeCommand compositeLinks)
                        {
                            menuItem.RegisterSubMenuOpened(submenuOpened);
                            AddItems(compositeLinks.CommandLinks, menuItem);
                        }

                        if (menuItemCommand == null)
                        {
                            if (menu != null)
                            {
                                menu.Items.Add(menuItem);
                            }
                            else
                            {
                                contextMenu.Items.Add(menuItem);
                            }
                        }
                        else
                        {
                            // Nested entries go through AddItems, which drops any earlier sibling
                            // with an equal header. Two links with the same text in one submenu
                            // therefore leave only the later one, at the end. At the top level,
                            // duplicates are all kept.
                            menuItemCommand.AddItems(menuItem);
                        }
                   
                }
            }
        }

        public static SelmerelDynamicImage ToWpfImage(Image drawingImage)
        {
            if (drawingImage == null) return null;

            using (var ms = new MemoryStream())
            {
                // Save the Image to memory stream
                drawingImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png); // PNG ensures transparency is preserved

                // Reset the stream position to the beginning
                ms.Seek(0, SeekOrigin.Begin);

                // Create a BitmapImage and set its source to the memory stream
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad; // Ensures the stream is closed after loading
                bitmapImage.EndInit();

                // Freeze the BitmapImage (optional for WPF performance)
                bitmapImage.Freeze();

                // With OnLoad caching, EndInit has already read the whole stream, so the using
                // block can dispose it once this returns. Because the bitmap is frozen, it can
                // also be used from threads other than the one that created it.
                return new SelmerelDynamicImage { Source = bitmapImage };
            }
        }

        /// <summary>
        /// Every entry shares one click handler and carries only its string as the Header. The
        /// handler must read the sender's Header to tell which entry was chosen.
        /// </summary>
        public static Menu GetMenuFromListString(List<string> list, RoutedEventHandler splitButton_SplitButtonItemClick)
        {
            var menu = new Menu();

            foreach (var item in list)
            {
                var file = new MenuItem { Header = item };

                file.Click += splitButton_SplitButtonItemClick;
                menu.Items.Add(file);
            }

            return menu;
        }
        
        /// <summary>
        /// Works like the string overload but shows each action's Text. The action object itself is
        /// not attached to the entry, so the handler sees only the text.
        /// </summary>
        public static Menu GetMenuFromListString(List<Selmerel.WindowsControls.IFileAction> list, RoutedEventHandler splitButton_SplitButtonItemClick)
        {
            var menu = new Menu();

            foreach (var item in list)
            {
                var file = new MenuItem { Header = item.Text };

                file.Click += splitButton_SplitButtonItemClick;
                menu.Items.Add(file); 
            }

            return menu;
        }

        /// <summary>
        /// Only a KeyGesture can match; a mouse gesture or a null first argument gives false. Key
        /// and modifiers must both agree, so Ctrl+S and Ctrl+Shift+S differ. gesture2 is read
        /// directly and must not be null when gesture1 is a KeyGesture.
        /// </summary>
        public static bool CheckIfGestureEqual(InputGesture gesture1, KeyGesture gesture2)
        {
            if (gesture1 is KeyGesture keyGesture)
            {
                return keyGesture.Key == gesture2.Key && keyGesture.Modifiers == gesture2.Modifiers;
            }

            return false;
        }

        /// <summary>
        /// Reads comma-separated tokens such as "Ctrl,Shift,S". Modifier names are trimmed, matched
        /// ignoring case and ORed together, and any other token is tried as a Key name, also
        /// ignoring case. That example yields Key.S with Control|Shift. Unknown tokens are skipped,
        /// and a later key token replaces an earlier one. Null, empty input and strings with no
        /// recognised key, such as "Ctrl", all return null.
        /// </summary>
        public static KeyGesture ParseKeyGesture(string gestureString)
        {
            if (string.IsNullOrEmpty(gestureString))
            {
                return null;
            }

            ModifierKeys modifiers = ModifierKeys.None;
            Key key = Key.None;

            string[] parts = gestureString.Split(',');

            foreach (string part in parts)
            {
                switch (part.Trim().ToLower())
                {
                    case "ctrl":
                    case "control":
                        modifiers |= ModifierKeys.Control;
                        break;
                    case "shift":
                        modifiers |= ModifierKeys.Shift;
                        break;
                    case "alt":
                        modifiers |= ModifierKeys.Alt;
                        break;
                    case "win":
                    case "windows":
                        modifiers |= ModifierKeys.Windows;
                        break;
                    default:
                        if (Enum.TryParse(part, true, out Key parsedKey))
                        {
                            key = parsedKey;
                        }

                        break;
                }
            }

            if (key != Key.None)
            {
                return new KeyGesture(key, modifiers);
            }

            return null;
        }
    }
}
