/*
 * Binds an in-memory sequence generator's start number and step to two numeric editors. When the
 * base assigns a generator, RefreshDetails copies its values into the editors, and user edits flow
 * back through the ValueChanged handlers. The shared Suspended flag keeps the two directions
 * apart, so values loaded from the generator are not written straight back to it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using ComboBox = System.Windows.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for InMemorySequenceControlWPF.xaml
    /// </summary>
    public partial class InMemorySequenceControlWPF : SequenceControlBaseWPF
    {
        #region Properties
        public string TextBoxStartValue { get => textBoxStartValue.Value?.ToString();}

        public string TextBoxStepStartValue { get => textBoxStep.Value?.ToString();}

        #endregion

        #region Construction

        public InMemorySequenceControlWPF()
        {
            InitializeComponent();

            textBoxStartValue.ValueChanged += textBoxStartValue_TextChanged;
            textBoxStep.ValueChanged += textBoxStep_TextChanged;
        }

        #endregion 

        #region Methods
        /// <summary>
        /// Suspended is raised while the editors are filled so that the ValueChanged handlers,
        /// which fire on these assignments, return early instead of writing the same values back.
        /// </summary>
        protected override void RefreshDetails()
        {
            Suspended = true;
            textBoxStartValue.Value = SequenceGenerator.StartNumber;
            textBoxStep.Value = SequenceGenerator.Step;
      
            Suspended = false;
        }

        /// <summary>
        /// An empty editor leaves StartNumber unchanged; otherwise the editor value is cast to int
        /// before it is stored.
        /// </summary>
        private void textBoxStartValue_TextChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            Suspended = true;
            if (textBoxStartValue.Value.HasValue)
                SequenceGenerator.StartNumber = (int)textBoxStartValue.Value.Value;
            Suspended = false;
        }

        private void textBoxStep_TextChanged(object sender, EventArgs e)
        {
            if (Suspended)
                return;

            Suspended = true;
            if (textBoxStep.Value.HasValue)
                SequenceGenerator.Step = (int)textBoxStep.Value.Value;
            Suspended = false;
        }

        /// <summary>
        /// Enables the details group only while a generator is attached.
        /// </summary>
        protected virtual void SetControlState()
        {
            groupBoxDetails.IsEnabled = SequenceGenerator != null; 
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxDetails.Header = Localizable.Controls.SequenceControlBase_groupBoxDetails_Text;
            label1.Content = Localizable.Controls.InMemorySequenceControl_label1_Text;
            label2.Content = Localizable.Controls.InMemorySequenceControl_label2_Text;
        }
        #endregion

    }
}
