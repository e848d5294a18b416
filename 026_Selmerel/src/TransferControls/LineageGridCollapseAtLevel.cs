/*
 * Drives how deep the lineage grid is expanded, from a combo box attached to this command.
 * Choosing a value in the combo parses it into ExpandLevel and immediately runs Perform, which
 * expands the grid of the open lineage window either fully or to that level. Changes made from
 * code set _ChangedProgrammatically so the handler ignores them and no expansion is triggered.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.Commands;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageGridCollapseAtLevel
        : LineageCommandBase
    {
        public LineageGridCollapseAtLevel()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCollapseAtLevel;
            // The combo starts showing "1" with the first entry selected, and the handler is wired
            // right after so it is not raised by these initial values.
            _ComboBox = new LineageDiagramCollapseAtLevelCombo(this)
            {
                ControlValue = "1",
                SelectedIndex = 0
            };
            _ComboBox.ControlValueChanged += _ComboBox_ControlValueChanged;
        }


        private readonly LineageDiagramCollapseAtLevelCombo _ComboBox;

        private const string _DefaultLevel = "";

        /// <summary>
        /// True only while SetComboValue writes the combo, so the change handler skips that update.
        /// </summary>
        private bool _ChangedProgrammatically;

        public LineageDiagramCollapseAtLevelCombo ComboBox
        {
            get => _ComboBox;
        }

        public override bool Enabled
        {
            get
            {
                try
                {
                    // Needs a diagram view as well as the base conditions; any exception while
                    // checking counts as disabled.
                    return DiagramView != null && base.Enabled;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Zero means expand everything; a positive value is the depth passed to ExpandToLevel.
        /// </summary>
        private int ExpandLevel;

        private void _ComboBox_ControlValueChanged(object sender, EventArgs e)
        {
            // Ignores updates made by SetComboValue so that they do not expand the grid again.
            if (_ChangedProgrammatically)
            {
                return;
            }

            var combo = (ISelmerelBarComboBoxCommand)sender;
            // Empty text is replaced with _DefaultLevel and ExpandLevel keeps its old value, so
            // Perform repeats the last expansion.
            if (string.IsNullOrEmpty(combo.ControlValue))
            {
                combo.ControlValue = _DefaultLevel;
            }
            else if (combo.ControlValue == _All)
            {
                ExpandLevel = 0;
            }
            else
            {
                int level = ExpandLevel;
                // TryParse overwrites the seeded value: "3" gives 3, while text that does not
                // parse gives 0, which Perform treats as expand all.
                int.TryParse(combo.ControlValue, out level);
                ExpandLevel = level;
            }

            // Every accepted change expands the grid at once; there is no separate apply step.
            Perform();
        }

        private static string _All = Localization.Localizable.Strings.All;

        private void SetComboValue(int depth)
        {
            // Positive depths are written as digits, for example 2 becomes "2"; zero or less is
            // written as the literal "All".
            var text = depth > 0 ? depth.ToString() : "All";
            // Writes only when the text differs, so an unchanged value never touches the combo.
            if (text != ComboBox.ControlValue)
            {
                _ChangedProgrammatically = true;
                try
                {
                    ComboBox.ControlValue = text;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Reset in finally so that a failed write cannot leave the handler ignoring
                    // every later change.
                    _ChangedProgrammatically = false;
                }
            }
        }

        protected override void Perform()
        {
            var lineageRecentChanged =
                (DocumentWindowLineageWpf)GetOpenLineageWindow();

            // Does nothing when no lineage window is open.
            if (lineageRecentChanged != null)
            {
                // Level 0 selects ExpandAll; any other value, such as 3, expands the list to three
                // levels.
                if (ExpandLevel == 0)
                {
                    lineageRecentChanged.LineageImpactList.ExpandAll();
                }
                else
                {
                    lineageRecentChanged.LineageImpactList.ExpandToLevel(ExpandLevel);
                }
            }
        }
    }
}
