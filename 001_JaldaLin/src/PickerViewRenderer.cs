/*
 * A MAUI handler that shows a PickerView as an Android NumberPicker whose values run from 0 to
 * item count minus 1. ConnectHandler fills in the items, the selection and the font, then writes
 * each wheel change back to SelectedIndex and raises IndexChanged. UpdateValue reruns the matching
 * update when ItemsSource, SelectedIndex, FontFamily or FontSize changes. Text size and colour are
 * applied by reaching into the picker's EditText child and, through Java reflection, its private
 * mSelectorWheelPaint field.
 */
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Paint = Android.Graphics.Paint;

namespace JaldaLin
{
    public class PickerViewRenderer : ViewHandler<PickerView, NumberPicker>
    {
        /// <summary>
        /// The mapper holds only the base view mappings; the PickerView-specific properties are
        /// dispatched in the UpdateValue override instead.
        /// </summary>
        public static IPropertyMapper<PickerView, PickerViewRenderer> PropertyMapper = new PropertyMapper<PickerView, PickerViewRenderer>(ViewHandler.ViewMapper);

        public PickerViewRenderer() : base(PropertyMapper)
        {
        }
        
        protected override NumberPicker CreatePlatformView() => new(Context);

        protected override void ConnectHandler(NumberPicker platformView)
        {
            base.ConnectHandler(platformView);
            // Blocking descendant focus keeps the inner EditText from taking focus, so values
            // cannot be typed in.
            platformView.DescendantFocusability = DescendantFocusability.BlockDescendants;
            // Items are loaded before the index, so SelectedIndex is checked against the new
            // MinValue and MaxValue.
            UpdateItemsSource(platformView, VirtualView);
            UpdateSelectedIndex(platformView, VirtualView);
            UpdateFont(platformView, VirtualView);
            // NumberPicker.SetTextColor exists from API 29 onward.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                platformView.SetTextColor(Android.Graphics.Color.White);
            platformView.ValueChanged += (sender, args) =>
            {
                // The picker's value doubles as the item index because the range is 0 to item
                // count minus 1.
                VirtualView.SelectedIndex = args.NewVal;
                VirtualView.IndexChanged?.Invoke();
            };
        }

        public override void UpdateValue(string property)
        {
            base.UpdateValue(property);
            if (property == nameof(PickerView.ItemsSource))
                UpdateItemsSource(PlatformView, VirtualView);
            else if (property == nameof(PickerView.SelectedIndex))
                UpdateSelectedIndex(PlatformView, VirtualView);
            else if (property == nameof(PickerView.FontFamily))
                UpdateFont(PlatformView, VirtualView);
            else if (property == nameof(PickerView.FontSize))
                UpdateFont(PlatformView, VirtualView);
        }

        private void UpdateItemsSource(NumberPicker control, PickerView element)
        {
            var items = new List<string>();

            if (element.ItemsSource != null)
                foreach (var itemValue in element.ItemsSource)
                {
                    items.Add(itemValue.ToString());
                }

            // An empty or null ItemsSource leaves the picker's range and displayed values
            // unchanged.
            if (items.Count > 0)
            {
                var maxValue = items.Count - 1;
                // If the current value falls beyond the new last index, the selection is moved to
                // it: a value of 7 with 5 items sets SelectedIndex to 4.
                if (maxValue < control.Value)
                {
                    element.SelectedIndex = maxValue;
                }
                // The order keeps the displayed-values array at least as long as the 0..MaxValue
                // range at every step. When growing from 3 to 5 items, the 5 values are set before
                // MaxValue rises to 4; when shrinking from 5 to 3, MaxValue drops to 2 before the
                // 3 values are set.
                var increases = control.MaxValue <= maxValue;
                if (increases)
                    control.SetDisplayedValues(items.ToArray());
                control.MaxValue = maxValue;
                control.MinValue = 0;
                if (!increases)
                    control.SetDisplayedValues(items.ToArray());
            }
        }

        private void UpdateSelectedIndex(NumberPicker control, PickerView element)
        {
            // An out-of-range index, such as -1 or one past the last item, is ignored and the
            // wheel keeps its position.
            if (element.SelectedIndex < control.MinValue || element.SelectedIndex > control.MaxValue)
                return;
            control.Value = element.SelectedIndex;
        }
        
        private void UpdateFont(NumberPicker control, PickerView element)
        {
            Microsoft.Maui.Font efont;
            if(!string.IsNullOrEmpty(element.FontFamily))
                efont = Microsoft.Maui.Font.OfSize(element.FontFamily, element.FontSize);
            else
                efont = Microsoft.Maui.Font.SystemFontOfSize(element.FontSize);
            // The size is converted to pixels by the display density, for example 20 × 2.625 =
            // 52.5 px, and Typeface.Default is what gets passed.
            SetTextSize(control, Android.Graphics.Typeface.Default, (float)(element.FontSize * Context.Resources.DisplayMetrics.Density));
        }

        #region Methods
        /// <summary>
        /// Only colour is applied here. The method returns true after the first EditText child has
        /// been recoloured together with the wheel paint, and false if there is no such child or
        /// every reflection attempt throws one of the caught exceptions.
        /// </summary>
        public static bool SetNumberPickerTextColorAndSize(NumberPicker numberPicker, Android.Graphics.Color color)
        {
            var count = numberPicker.ChildCount;
            for (int i = 0; i < count; i++)
            {
                var child = numberPicker.GetChildAt(i);
                if (child.GetType() == typeof(EditText))
                {
                    try
                    {
                        // The private paint field is reached by reflection so that the wheel's own
                        // drawing changes colour as well as the EditText child.
                        var selectorWheelPaintField = numberPicker.Class.GetDeclaredField("mSelectorWheelPaint");
                        
                        selectorWheelPaintField.Accessible = true;
                        ((EditText)child).SetTextColor(color);
                        ((Paint)selectorWheelPaintField.Get(numberPicker)).Color = color;
                        numberPicker.Invalidate();
                        return true;
                    }
                    catch (Java.Lang.NoSuchFieldException e)
                    {
                        Android.Util.Log.Warn("setNumberPickerTextColor", e);
                    }
                    catch (Java.Lang.IllegalAccessException e)
                    {
                        Android.Util.Log.Warn("setNumberPickerTextColor", e);
                    }
                    catch (Java.Lang.IllegalArgumentException e)
                    {
                        Android.Util.Log.Warn("setNumberPickerTextColor", e);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Although the parameter is named in sp, its value is applied in pixels. Every EditText
        /// child is styled white, and any exception is swallowed, which can leave the picker partly
        /// styled.
        /// </summary>
        private static void SetTextSize(NumberPicker numberPicker, Typeface fontFamily, float textSizeInSp)
        {
            var count = numberPicker.ChildCount;
            for (int i = 0; i < count; i++)
            {
                if (numberPicker.GetChildAt(i) is EditText child)
                {
                    try
                    {
                        var selectorWheelPaintField = numberPicker.Class.GetDeclaredField("mSelectorWheelPaint");
                        selectorWheelPaintField.Accessible = true;
                        ((Android.Graphics.Paint)selectorWheelPaintField.Get(numberPicker)).Color = Android.Graphics.Color.White;
                        child.Typeface = fontFamily;
                        child.SetTextSize(ComplexUnitType.Px, textSizeInSp);
                        child.SetTextColor(Android.Graphics.Color.White);
                        numberPicker.Invalidate();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
        #endregion
    }
}
