/*
 * Builds two display panels, once in the constructor, from a control and an image. Panel holds the
 * image followed by a copy of the control. PanelWithCheckboxImageText holds a CheckBox copy
 * carrying the checked state, then the image, then the checkbox content as a TextBlock. Images
 * come from a static cache keyed by the image source's hash code. Only CheckBox controls are
 * created or copied, so for any other T the panels show at most the image. Later changes to
 * Control are not reflected in the panels.
 */
using System.Collections.Concurrent;
using System.Windows.Controls;
using Selmerel.UserInterface;

namespace Selmerel.BaseControls
{
    public class ImageControlBlock<T> where T : Control {
        public SelmerelDynamicImage Image => _image;

        public StackPanel Panel { get; private set; }
        public StackPanel PanelWithCheckboxImageText { get; private set; }
        public T Control => _control;
        
        /// <summary>
        /// Static in a generic class, so each closed type such as ImageControlBlock&lt;CheckBox&gt;
        /// has its own cache, and ClearCache empties only that one.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SelmerelDynamicImage> _imageCache = new();
        private readonly SelmerelDynamicImage _image;
        private readonly T _control;

        public ImageControlBlock(T control, SelmerelDynamicImage image, string text = null) {
            _image = image;
            // When control is null and T is not CheckBox, CreateDefaultControl returns null and
            // Control stays null.
            _control = control ?? CreateDefaultControl(text);
            ResetPanel();
        }

        private void ResetPanel() {
            CleanPanel();
            Panel = CreatePanel();
            PanelWithCheckboxImageText = CreatePanelOfCheckBoxImageAndText();
        }

        private void CleanPanel() {
            Panel?.Children.Clear();
        }

        private T CreateDefaultControl(string text) {
            T control = null;
            if (typeof(T) == typeof(CheckBox)) {
                control = new CheckBox { Content = text } as T;
            }
            return control;
        }

        private T CloneControl(T control) {
            T cloned = null;
            if (control is CheckBox checkBox) {
                // The copy takes only Content, so the image-and-control panel always starts
                // unchecked.
                cloned = new CheckBox { Content = checkBox.Content } as T;
            }
            return cloned;
        }

        private StackPanel CreatePanel() {
            StackPanel subPanel = new StackPanel {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                FlowDirection = System.Windows.FlowDirection.LeftToRight,
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };

            if (Image != null) {
                // A null Source gives the key "default". Entries are keyed only by the hash code,
                // so the first image cached under a key supplies the Source for every later image
                // with that key.
                string imageKey = Image?.Source?.GetHashCode().ToString() ?? "default";
                var cachedImage = _imageCache.GetOrAdd(imageKey, _ => new SelmerelDynamicImage {
                    Source = Image.Source
                });
                // A new element is built for each panel instead of inserting the cached one,
                // because a WPF element can belong to only one parent.
                subPanel.Children.Add(new SelmerelDynamicImage(cachedImage));
            }

            if (_control != null) {
                var clonedControl = CloneControl(_control);
                if (clonedControl != null) {
                    subPanel.Children.Add(clonedControl);
                }
            }

            return new StackPanel { Children = { subPanel } };
        }

        private StackPanel CreatePanelOfCheckBoxImageAndText() {
            StackPanel subPanel = new StackPanel {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                FlowDirection = System.Windows.FlowDirection.LeftToRight,
                Orientation = System.Windows.Controls.Orientation.Horizontal
            };

            // For a control that is not a CheckBox this panel stays empty.
            if (_control is CheckBox checkBox) {
                var checkBoxClone = new CheckBox {
                    IsChecked = checkBox.IsChecked
                };
                subPanel.Children.Add(checkBoxClone);

                if (Image != null) {
                    // The _checkbox suffix keeps this margin-bearing entry apart from the plain
                    // one built for the same source.
                    string imageKey = $"{Image?.Source?.GetHashCode()}_checkbox";
                    var cachedImage = _imageCache.GetOrAdd(imageKey, _ => new SelmerelDynamicImage {
                        Source = Image.Source,
                        Margin = new System.Windows.Thickness(2, 0, 0, 0)
                    });
                    subPanel.Children.Add(new SelmerelDynamicImage(cachedImage));
                }

                var textClone = new TextBlock {
                    Text = checkBox.Content?.ToString(),
                    Margin = new System.Windows.Thickness(2, 0, 0, 0),
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                };
                subPanel.Children.Add(textClone);
            }

            return new StackPanel { Children = { subPanel } };
        }

        public static void ClearCache() {
            _imageCache.Clear();
        }
    }
}
