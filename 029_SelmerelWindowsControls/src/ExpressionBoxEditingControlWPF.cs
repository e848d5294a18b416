/*
 * Wraps the expression box as a grid cell editor, with dependency properties that a cell template
 * can bind. Interpreter, return type, interpolation and aggregate settings are copied into the
 * base box only when the control loads, so values set later don't reach it. The box opens small
 * and grows when focused, showing its editor and close buttons, and Close shrinks it back and
 * hides them. Every expression change is mirrored into EditorText so a binding on that property
 * sees the current text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class ExpressionBoxEditingControlWPF : ExpressionBoxWPF
    {
        /// <summary>
        /// Keeps EditorText equal to Text after each expression edit; this is the only place the
        /// control itself writes EditorText.
        /// </summary>
        private void ExpressionBoxEditingControlWPF_ExpressionChanged(object sender, EventArgs e)
        {   
            EditorText = Text;
        }

        // Using a DependencyProperty as the backing store for Interpreter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InterpreterProperty =
            DependencyProperty.Register("Interpreter", typeof (NetInterpreter),
            typeof (ExpressionBoxEditingControlWPF), new PropertyMetadata(null));     

        public NetInterpreter Interpreter
        {
            get { return (NetInterpreter)GetValue(InterpreterProperty); }
            set { SetValue(InterpreterProperty, value); }
        }

        /// <summary>
        /// The registered names match the CLR property names, which lets XAML bindings find them
        /// even though the field names differ, as with TextChangedProperty for EditorText.
        /// </summary>
        public static readonly DependencyProperty ReturnTypeProperty =
            DependencyProperty.Register("ReturnType", typeof(Type),
            typeof(ExpressionBoxEditingControlWPF), new PropertyMetadata(null));

        public static readonly DependencyProperty IsInterpolatedProperty =
            DependencyProperty.Register("IsInterpolated", typeof(bool),
            typeof(ExpressionBoxEditingControlWPF), new PropertyMetadata(false));

        public static readonly DependencyProperty AggregateFunctionsProperty =
            DependencyProperty.Register("IncludeAggregateFunctions", typeof(bool),
            typeof(ExpressionBoxEditingControlWPF), new PropertyMetadata(false));

        public bool IncludeAggregateFunctions
        {
            get => (bool)GetValue(AggregateFunctionsProperty);
            set => SetValue(AggregateFunctionsProperty, value);
        }

        public Type ReturnType
        {
            get => (Type)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        public bool IsInterpolated
        {
            get => (bool)GetValue(IsInterpolatedProperty);
            set => SetValue(IsInterpolatedProperty, value);
        }

        public static readonly DependencyProperty TextChangedProperty =
        DependencyProperty.Register("EditorText", typeof(string),
        typeof(ExpressionBoxEditingControlWPF), new PropertyMetadata(null));

        public string EditorText
        {
            get { return (string)GetValue(TextChangedProperty); }
            set
            {
                SetValue(TextChangedProperty, value);
            }
        }

        public static readonly DependencyProperty ExpressionSizeProperty =
        DependencyProperty.Register("IsExpressionBoxSize", typeof(bool),
        typeof(ExpressionBoxEditingControlWPF), new PropertyMetadata(false));

        public bool IsExpressionBoxSize
        {
            get => (bool)GetValue(ExpressionSizeProperty);
            set => SetValue(ExpressionSizeProperty, value);
        }

        /// <summary>
        /// The editor and close buttons start collapsed; the focus handler shows them and Close
        /// hides them again.
        /// </summary>
        public ExpressionBoxEditingControlWPF()
        {
            Loaded += ExpressionBoxEditingControlWPF_Loaded;
            ExpressionChanged += ExpressionBoxEditingControlWPF_ExpressionChanged;        
            ExpressionBoxFocused += ExpressionBoxEditingControlWPF_ExpressionBoxFocused;

            ExpressionEditorButtonVisible = Visibility.Collapsed;
            CloseButtonVisible = Visibility.Collapsed;
        }        

        /// <summary>
        /// The copies into base run here because bound values are only in place once the control is
        /// loaded. The 28-sized setup is immediately followed by the focus handler, so a freshly
        /// loaded box ends in its expanded 100-sized state with both buttons visible.
        /// </summary>
        private void ExpressionBoxEditingControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            base.Interpreter = Interpreter;
            base.IncludeAggregateFunctions = IncludeAggregateFunctions;
            base.ReturnType = ReturnType;
            base.IsInterpolated = IsInterpolated;
            // With AcceptsTab off, Tab is not typed into the box and leaves it instead.
            AcceptsTab = false;            
            if (IsExpressionBoxSize)
            {
                StretchRuleEditorHorizontally(28);            
            }
            else
            {
                SetRuleEditorHeightandWidth(28, 220);
            }
            ExpressionBoxEditingControlWPF_ExpressionBoxFocused(this, EventArgs.Empty);
        }

        /// <summary>
        /// IsExpressionBoxSize picks between stretching to the available width and a fixed 220
        /// width; either way the box grows to 100.
        /// </summary>
        private void ExpressionBoxEditingControlWPF_ExpressionBoxFocused(object sender, EventArgs e)
        {
            if (IsExpressionBoxSize)
            {
                StretchRuleEditorHorizontally(100);
            }
            else
            {
                SetRuleEditorHeightandWidth(100, 220);               
            }
            ExpressionEditorButtonVisible = Visibility.Visible;
            CloseButtonVisible = Visibility.Visible;
        }

        public object EditingControlFormattedValue
        {
            get
            {
                return this.Text;
            }
            set
            {
                // The cast means a non-string value throws; null is accepted and clears the text.
                this.Text = (string)value;
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public object GetEditingControlFormattedValue()
        {
            return EditingControlFormattedValue;
        }


        /// <summary>
        /// The listed navigation, Enter, Escape and Ctrl keys always stay with the editor; any
        /// other key goes to the editor only when the grid doesn't want it, so Tab with
        /// dataGridViewWantsInputKey true returns false.
        /// </summary>
        public bool EditingControlWantsInputKey(Key key, bool dataGridViewWantsInputKey)
        {
            if(key == Key.Enter || key == Key.Escape || key == Key.PageUp || key == Key.PageDown || key == Key.End || key == Key.Home || key == Key.Left || key == Key.Up || key == Key.Right || key == Key.Down || key == Key.LeftCtrl || key == Key.RightCtrl)
            {
                return true;
            }

            return !dataGridViewWantsInputKey;
        }

        /// <summary>
        /// Reverses the focus handler: the fixed-width layout goes back to its 28 and 220 load size
        /// and both buttons collapse.
        /// </summary>
        protected override void Close()
        {
            if (IsExpressionBoxSize)
            {
                StretchRuleEditorHorizontallyUnFocused(60);
            }
            else
            {
                SetRuleEditorHeightandWidth(28, 220);               
            }
            ExpressionEditorButtonVisible = Visibility.Collapsed;
            CloseButtonVisible = Visibility.Collapsed;
        }
    }
}
