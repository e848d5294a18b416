/*
 * Hosts the detail editor for a sequence generator action and swaps it according to the chosen
 * sequence type. Radio button changes write the type to the action and call RefreshView.
 * RefreshView syncs the buttons, creates a fresh child control for the type and hands it the
 * action, which triggers the child's own refresh. The _Suspended flag stops the button assignments
 * in RefreshView from re-entering the change handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SequenceGeneratorControlWPF.xaml
    /// </summary>
    public partial class SequenceGeneratorControlWPF : FlowActionControlBaseWPF
    {
        #region Fields
        /// <summary>
        /// The child editor created by the latest RefreshView; it is replaced, not reused, on every
        /// refresh.
        /// </summary>
        public SequenceControlBaseWPF sequenceControl;

        #endregion

        #region Construction
        public SequenceGeneratorControlWPF()
        {
            InitializeComponent();

            radioButtonPersisted.Checked += radioButton_CheckedChanged;
            radioButtonPersisted.Unchecked += radioButton_CheckedChanged;
            radioButtonInMemory.Checked += radioButton_CheckedChanged;
            radioButtonInMemory.Unchecked += radioButton_CheckedChanged;
        }
        #endregion

        #region Properties
        public DataflowItemDataSequenceGenerator Action
        {
            // Returns null when the base action is not a sequence generator.
            get { return base.Action as DataflowItemDataSequenceGenerator; }
            set { base.Action = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The handler is wired to both Checked and Unchecked, so one click can run it more than
        /// once. Each run derives the type from the current checked states, so the last run decides
        /// the result.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;
            panelSequenceControlPlaceholder.Children.Clear();
            // When neither of the first two buttons is checked, the type is DbSequenceObject.
            Action.SequenceType = radioButtonInMemory.IsChecked.Value ? SequenceType.Process : radioButtonPersisted.IsChecked.Value ? SequenceType.Persisted :SequenceType.DbSequenceObject ;

            RefreshView();
        }


        protected override void RefreshView()
        {
            base.RefreshView();

            try
            {
                _Suspended = true;

                radioButtonInMemory.IsChecked = Action.SequenceType == SequenceType.Process;
                radioButtonPersisted.IsChecked = Action.SequenceType == SequenceType.Persisted;
                radioButtonSequenceObject.IsChecked = Action.SequenceType == SequenceType.DbSequenceObject;

                panelSequenceControlPlaceholder.Children.Clear();

                if (Action.SequenceType == SequenceType.Process)
                {
                    sequenceControl = new InMemorySequenceControlWPF();
                }
                else if(Action.SequenceType == SequenceType.Persisted)
                {
                    sequenceControl = new PersistedSequenceControlWPF();
                    // Only the persisted editor gets the designer context, which it passes on to
                    // its connection dialog.
                    sequenceControl.DesignerContext = DesignerContext;
                }
                else
                {
                    sequenceControl = new DbSequenceControlWPF();
                }
               
                // Assigning the generator makes the child fill its editors and set which of its
                // controls are enabled.
                sequenceControl.SequenceGenerator = Action;

                panelSequenceControlPlaceholder.Children.Add(sequenceControl);

            }
            finally
            {
                _Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioButtonPersisted.Content = Localizable.Controls.SequenceGeneratorControl_radioButtonPersisted_Text;
            radioButtonInMemory.Content = Localizable.Controls.SequenceGeneratorControl_radioButtonInMemory_Text;
            radioButtonSequenceObject.Content = Localizable.Controls.SequenceGeneratorControl_radioButtonSequenceObject_Text;
        }
        #endregion
    }
}
