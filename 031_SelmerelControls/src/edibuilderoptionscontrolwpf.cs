/*
 * Edits EDI builder options in a WPF panel, with the builder section made visible on construction.
 * RefreshView copies the pretty-print, include-envelope and test-indicator values into the
 * controls. The handlers write user changes back, but skip while Refreshing is set so that filling
 * the controls is not echoed into the options. The test-indicator panel is enabled only while the
 * include-envelope flag is set, both after a refresh and when that box is clicked.
 */
using Selmerel.Edi;
using Selmerel.Transfer.Dataflow;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls
{
    public class EdiBuilderOptionsControlWPF : EdiParserOptionsControlWPF
    {
        public EdiBuilderOptionsControlWPF()
        {
            SetEdiBuilderPanelVisibility();
            SubscribeToEventHanlders();
            Unloaded += UnsubscribeToEventHandlers;
            // Loaded can fire again after an unload and reattach; since the constructor already
            // subscribed, removing the handlers first keeps each one attached only once.
            Loaded += (sender, e) =>
            {
                UnsubscribeToEventHandlers(sender, e);
                SubscribeToEventHanlders();
            };
        }

        private void SetEdiBuilderPanelVisibility()
        {
            panelEdiBuilder.Visibility = Visibility.Visible;
        }

        private void UnsubscribeToEventHandlers(object sender, RoutedEventArgs e)
        {
            textBoxTestIndicator.TextChanged -= textBoxTestIndicator_TextChanged;
            checkBoxPrettyPrint.Click -= checkBoxPrettyPrint_CheckedChanged;
            checkBoxIncludeEnvelop.Click -= checkBoxIncludeEnvelop_CheckedChanged;
        }

        private void SubscribeToEventHanlders()
        {
            textBoxTestIndicator.TextChanged += textBoxTestIndicator_TextChanged;
            checkBoxPrettyPrint.Click += checkBoxPrettyPrint_CheckedChanged;
            checkBoxIncludeEnvelop.Click += checkBoxIncludeEnvelop_CheckedChanged;
        }

        /// <summary>
        /// Views the inherited EdiParser item as a builder item; the cast throws if the item is of
        /// another type.
        /// </summary>
        private DataflowItemDataEdiBuilder EdiBuilder => (DataflowItemDataEdiBuilder)EdiParser;

        protected override void RefreshView()
        {
            base.RefreshView();

            // Set after the base refresh so the handlers below ignore the TextChanged and Click
            // events raised while the controls are filled.
            Refreshing = true;

            checkBoxPrettyPrint.IsChecked = EdiTransactionOptions.PrettyPrint;

            checkBoxIncludeEnvelop.IsChecked = EdiBuilder.IncludeEnvelope;

            SetEnabling();

            // A null test indicator leaves whatever text the box already holds.
            if (EdiTransactionOptions.TestIndicator != null)
            {
                textBoxTestIndicator.Text = EdiTransactionOptions.TestIndicator;
            }

            Refreshing = false;
        }

        private void SetEnabling()
        {
            panelTestIndicator.IsEnabled = EdiBuilder.IncludeEnvelope;
        }

        #region Event Handling

        private void textBoxTestIndicator_TextChanged(object sender, System.EventArgs e)
        {
            if (Refreshing)
            {
                return;
            }

            EdiTransactionOptions.TestIndicator = textBoxTestIndicator.Text;
        }

        private void checkBoxPrettyPrint_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Refreshing)
            {
                return;
            }

            EdiTransactionOptions.PrettyPrint = checkBoxPrettyPrint.IsChecked.Value;
        }

        private void checkBoxIncludeEnvelop_CheckedChanged(object sender, System.EventArgs e)
        {
            if (Refreshing)
            {
                return;
            }

            EdiBuilder.IncludeEnvelope = checkBoxIncludeEnvelop.IsChecked.Value;

            // Re-evaluates the panel at once, so unticking the envelope disables the test
            // indicator without waiting for a refresh.
            SetEnabling();
        }


        #endregion
    }
}
