/*
 * Backs a dialog in which the user marks a request body as required and enters its description.
 * Both values live in private fields that the public properties expose. The setters push the
 * values into the checkbox and text box, and event handlers copy user edits back into the fields.
 * Handlers are attached on Loaded and detached on Unloaded, so values set before the dialog loads
 * reach only the fields. An empty description is shown as italic hint text, and the hint text is
 * never stored as a description.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public partial class RequestLayoutSettingsWPF
    {
        /// <summary>
        /// Italic marks the box as showing the hint rather than a real description; the constructor
        /// assigns both styles again with the same values.
        /// </summary>
        private readonly FontStyle HintFont = FontStyles.Italic;
        private readonly FontStyle RegularFont = FontStyles.Normal;

        public RequestLayoutSettingsWPF()
        {
            InitializeComponent();
            RegularFont = FontStyles.Normal;
            HintFont = FontStyles.Italic;

            // Wiring to Loaded and Unloaded ties the control handlers to the visual tree, so a
            // dialog that is loaded again subscribes again after each unload.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnsubscribeEvents();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitalizeInheritedFields();
            SubscribeEvents();

            // The checkbox and its info icon show the same guidance text.
            checkboxBodyReq.ToolTip = Strings.GuidingTextForRequiredBody;
            infoIconBodyReq.SetToolTipText(Strings.GuidingTextForRequiredBody);
        }

        #region Properties
        private bool _IsBodyRequired;
        public bool IsBodyRequired
        {
            get
            {
                return _IsBodyRequired;
            }
            set
            {
                _IsBodyRequired = value;
                // Once handlers are attached, setting IsChecked raises Checked or Unchecked, which
                // writes the same value back to the field.
                checkboxBodyReq.IsChecked = _IsBodyRequired;
            }
        }

        private string _RequestBodyDescription = string.Empty;
        public string RequestBodyDescription
        {
            get
            {
                // Reads the field, not the text box, so the hint text is never returned as the
                // description.
                return GetDescription();
            }
            set
            {
                _RequestBodyDescription = value;
                HandleHintText();
            }
        }

        /// <summary>
        /// Picks what the box shows from the stored description: null or empty shows the hint in
        /// italics, and anything else shows the text in the regular style.
        /// </summary>
        private void HandleHintText()
        {
            if (string.IsNullOrEmpty(_RequestBodyDescription))
            {
                textBoxDescription.Text = Strings.PublishedDescriptionHintText;
                textBoxDescription.FontStyle = HintFont;
            }
            else
            {
                textBoxDescription.Text = _RequestBodyDescription;
                textBoxDescription.FontStyle = RegularFont;
            }
        }
        #endregion

        private void SubscribeEvents()
        {
            checkboxBodyReq.Checked += CheckboxBodyReq_CheckedChanged;
            checkboxBodyReq.Unchecked += CheckboxBodyReq_CheckedChanged;
            textBoxDescription.TextChanged += BodyDescription_TextChanged;
            textBoxDescription.GotFocus += TextBoxDescription_GotFocus;
            textBoxDescription.LostFocus += TextBoxDescription_LostFocus;
        }

        private void UnsubscribeEvents()
        {
            checkboxBodyReq.Checked -= CheckboxBodyReq_CheckedChanged;
            checkboxBodyReq.Unchecked -= CheckboxBodyReq_CheckedChanged;
            textBoxDescription.TextChanged -= BodyDescription_TextChanged;
            textBoxDescription.GotFocus -= TextBoxDescription_GotFocus;
            textBoxDescription.LostFocus -= TextBoxDescription_LostFocus;
        }

        #region TextBox

        /// <summary>
        /// When the user leaves an empty box the hint comes back; the TextChanged handler ignores
        /// the hint, so the stored description stays empty.
        /// </summary>
        private void TextBoxDescription_LostFocus(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxDescription.Text))
            {
                textBoxDescription.Text = Strings.PublishedDescriptionHintText;
                textBoxDescription.FontStyle = HintFont;
            }
        }

        /// <summary>
        /// Clears the hint on entry so the user types into an empty box; a box holding real text is
        /// left alone.
        /// </summary>
        private void TextBoxDescription_GotFocus(object sender, EventArgs e)
        {
            if (textBoxDescription.Text == Strings.PublishedDescriptionHintText)
            {
                textBoxDescription.Text = string.Empty;
                textBoxDescription.FontStyle = RegularFont;
            }
        }

        private void BodyDescription_TextChanged(object sender, EventArgs e)
        {
            // Text equal to the hint is skipped, so showing the hint never overwrites the stored
            // value; a description typed to match the hint exactly is also not stored.
            if (textBoxDescription.Text.Equals(Strings.PublishedDescriptionHintText))
            {
                return;
            }

            _RequestBodyDescription = textBoxDescription.Text;
        }

        #endregion

        private void CheckboxBodyReq_CheckedChanged(object sender, System.EventArgs e)
        {
            // IsChecked is nullable, and a null (indeterminate) state counts as not required.
            _IsBodyRequired = checkboxBodyReq.IsChecked.GetValueOrDefault();
        }

        private void InitalizeInheritedFields()
        {
            ShowCustomButton = Visibility.Hidden;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private string GetDescription()
        {
            // Null collapses to an empty string, so callers never receive null.
            if (!string.IsNullOrEmpty(_RequestBodyDescription))
            {
                return _RequestBodyDescription;
            }
            return string.Empty;
        }

        protected override void LocalizeStrings()
        {
            // Base strings are localized first, then this dialog's title and checkbox text.
            base.LocalizeStrings();
            Title = Strings.RequestBodySettings;
            checkboxBodyReq.Content = Strings.CheckBoxTextRequiredBody;
        }
    }
}
