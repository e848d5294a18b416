using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.UserInterface
{
    /// <summary>
    /// Adorner drawing an error icon, and optionally its message, beside or below the adorned
    /// control.
    /// </summary>
    public class ErrorHandlerWPF : Adorner
    {
        private readonly TextBlock _textBlock;
        private readonly SelmerelDynamicImage _errorIcon;
        private const double Spacing = 3;
        private readonly bool _isVertical;
        private readonly bool _showTextInToolTip;

        private ErrorHandlerWPF(UIElement adornedElement, string errorMessage, bool isVertical, bool showTextInToolTip = false)
            : base(adornedElement)
        {
            _isVertical = isVertical;
            _showTextInToolTip = showTextInToolTip;

            var errorImage = GetIconForError();
            _errorIcon = new SelmerelDynamicImage
            {
                Source = errorImage,
                Width = 13,
                Height = 13,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(3, 0, 0, 10), // Added spacing
                ToolTip = showTextInToolTip ? errorMessage : null
            };

            // Children must be registered as visual children, or WPF never measures, arranges or
            // renders them.
            AddVisualChild(_errorIcon);

            if (!_showTextInToolTip)
            {
                // Without the tooltip option the message is shown as red text; with it, this field
                // stays null.
                _textBlock = new TextBlock
                {
                    Text = errorMessage,                     
                    Foreground = Brushes.Red,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(3, 0, 0, 0)
                };
                AddVisualChild(_textBlock);
            }
        }

        private ImageSource GetIconForError()
        {
            return (ImageSource)(JaldaLinContext.Client.IconManager.GetImage(Localizable.Images.ErrorInfo) ?? JaldaLinContext.Client.IconManager.MissingIconImage);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _errorIcon.Measure(constraint);
            if (!_showTextInToolTip)
            {
                _textBlock.Measure(constraint);
            }

            // 2 * Spacing pads the icon and text, e.g. 13 + 80 + 6 = 99 for an 80-wide message.
            double width = _errorIcon.DesiredSize.Width + (_showTextInToolTip ? 0 : _textBlock.DesiredSize.Width) + 2 * Spacing;
            double height = Math.Max(_errorIcon.DesiredSize.Height, _showTextInToolTip ? 0 : _textBlock.DesiredSize.Height);

            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // If the adorned element is not a FrameworkElement, nothing is arranged and a zero
            // size is returned.
            if (!(AdornedElement is FrameworkElement adornedElement))
                return default;

            var adornedElementSize = adornedElement.RenderSize;

            if (_isVertical)
                ArrangeVertical(adornedElementSize);
            else
                ArrangeHorizontal(adornedElementSize);

            return finalSize;
        }

        private void ArrangeHorizontal(Size adornedElementSize)
        {
            // Placed right of the control; y centres the text height on the control, using 15 when
            // there is no text.
            double x = adornedElementSize.Width + Spacing;
            double y = (adornedElementSize.Height - (_showTextInToolTip ? 15 : _textBlock.DesiredSize.Height)) / 2;

            _errorIcon.Arrange(new Rect(x, y, _errorIcon.DesiredSize.Width, _errorIcon.DesiredSize.Height));

            x += _errorIcon.DesiredSize.Width + Spacing;

            if (!_showTextInToolTip)
            {
                _textBlock.Arrange(new Rect(x, y, _textBlock.DesiredSize.Width, _textBlock.DesiredSize.Height));
            }
        }

        private void ArrangeVertical(Size adornedElementSize)
        {
            // Placed below the control, left-aligned, with the text right after the icon.
            double y = adornedElementSize.Height + Spacing;
            int x = 0;

            _errorIcon.Arrange(new Rect(x, y, _errorIcon.DesiredSize.Width, _errorIcon.DesiredSize.Height));

            var anchorX = _errorIcon.DesiredSize.Width + Spacing;

            if (!_showTextInToolTip)
            {
                _textBlock.Arrange(new Rect(anchorX, y, _textBlock.DesiredSize.Width, _textBlock.DesiredSize.Height));
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return index switch
            {
                0 => _errorIcon,
                1 => _textBlock,
                _ => null
            };
        }

        /// <summary>
        /// Reports 2, or 1 with the tooltip option, where no text block exists.
        /// </summary>
        protected override int VisualChildrenCount => _showTextInToolTip ? 1 : 2;

        public static void ResetError(Control control)
        {
            ClearErrorOnControl(control);
        }

        /// <summary>
        /// Sets the error message for the specified control and displays an error icon in the UI.
        /// </summary>
        /// <param name="control">The control to associate with the error message.</param>
        /// <param name="errorMessage">The error message to display. If null or white-space, the error display is cleared.</param>
        /// <param name="isVertical">A boolean value indicating the orientation of the error display. True for vertical, false for horizontal.</param>
        /// <param name="showMessageInTooltip">A boolean value indicating whether the error message should be displayed in a tooltip instead of directly next to the control.</param>
        public static void SetError(Control control, string errorMessage, bool isVertical = false, bool showMessageInTooltip = false)
        {
            // Clear any existing error display on the control.
            ClearErrorOnControl(control);

            if (string.IsNullOrWhiteSpace(errorMessage))
                return;  // Return early if there's no error message to display.

            // Add a new error display to the control's adorner layer.
            var adornerLayer = AdornerLayer.GetAdornerLayer(control);
            // A control with no adorner layer, e.g. one not yet loaded in a visual tree, gets no
            // error shown.
            adornerLayer?.Add(new ErrorHandlerWPF(control, errorMessage, isVertical, showMessageInTooltip));
        }


        private static void ClearErrorOnControl(Control control)
        {
            var layer = AdornerLayer.GetAdornerLayer(control);
            var adorners = layer?.GetAdorners(control);

            if (adorners == null)
                return;

            foreach (var adorner in adorners)
            {
                // Only this adorner type is removed; other adorners on the control stay in place.
                if (adorner is ErrorHandlerWPF)
                    layer.Remove(adorner);
            }
        }
    }
}
