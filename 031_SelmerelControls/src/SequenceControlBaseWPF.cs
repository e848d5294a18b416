/*
 * Base for the sequence detail controls. It holds the generator being edited and the Suspended
 * flag that subclasses use to stop their change handlers from echoing values back while they load
 * them. Assigning SequenceGenerator calls RefreshDetails and then SetControlState, both empty
 * here, so derived controls fill their editors before they set which parts are enabled.
 */
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Transfer.Dataflow;
using ComboBox = System.Windows.Controls.ComboBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.Controls
{
    public class SequenceControlBaseWPF : BaseUserControlWPF
    {
        #region Field Declarations
        private DataflowItemDataSequenceGenerator _SequenceGenerator;
        #endregion

        #region Construction
        public SequenceControlBaseWPF()
        {
        }
        #endregion

        #region Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataflowItemDataSequenceGenerator SequenceGenerator
        {
            get { return _SequenceGenerator; }
            // The setter has no null or equality check, so every assignment reruns both refresh
            // steps, even when the same generator is assigned again.
            set
            {
                _SequenceGenerator = value;
                RefreshDetails();
                SetControlState();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool Suspended { get; set; }

        public Transfer.DesignerContext DesignerContext { get; set; }

        #endregion

        #region Methods

        protected virtual void SetControlState()
        {
        }

        protected virtual void RefreshDetails()
        {
        }

        /// <summary>
        /// Copies the parsed text into the referenced value only when it parses. For example, "42"
        /// sets 42, while "4x" or an empty box leaves the value as it was.
        /// </summary>
        protected static void SyncValueOrRevertInput(System.Windows.Controls.TextBox inputControl, ref long longValue)
        {
            if (long.TryParse(inputControl.Text, out long parsedValue))
            {
                longValue = parsedValue;
            }
        }

        protected static void SyncValueOrRevertInput(System.Windows.Controls.TextBox inputControl, ref int intValue)
        {
            if (int.TryParse(inputControl.Text, out int parsedValue))
            {
                intValue = parsedValue;
            }
        }
        #endregion
    }
}
