/*
 * Toolbar commands that adjust the selected field in the layout viewer. They move it one step left
 * or right, grow or shrink its length by one, or size it automatically. They all share
 * TextReportCommandField, which replaces the inherited enable rule with one that requires a shown,
 * non-calculated field. Each subclass then adds its own rule on position type or length type and
 * passes the action to LayoutViewer.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public abstract class TextReportCommandField : ReportMiningCommandFixedLength
    {
        /// <summary>
        /// This does not call base.Enabled, so the pattern-control test from
        /// ReportMiningCommandFixedLength does not apply to these commands.
        /// </summary>
        public override bool Enabled
        {
            get { return ShowingField && !CurrentField.IsCalculated; }
        }

        /// <summary>
        /// Popup menu entries follow the same rule as the toolbar buttons.
        /// </summary>
        public override bool PopupEnabled => Enabled;
    }

    public class TextReportCommandMoveFieldLeft : TextReportCommandField
    {
        public TextReportCommandMoveFieldLeft()
        {
            Descriptor = Localizable.Commands.TextReportCommandMoveFieldLeft;
            ToolbarImage = IconManager.GetImage(Localizable.Images.RmLeft16);
        }

        /// <summary>
        /// Moving requires a field whose position type is Specified. base.Enabled already requires
        /// the field to be shown and not calculated.
        /// </summary>
        public override bool Enabled => base.Enabled && CurrentField.PositionType == FieldPositionType.Specified &&
                                        !CurrentField.IsCalculated;

        protected override void Perform()
        {
            // Passes -1 to shift the field markers one step left; MoveFieldRight passes +1 to the
            // same method.
            LayoutViewer.MoveFieldMarkers(-1);
        }
    }

    public class TextReportCommandMoveFieldRight : TextReportCommandField
    {
        public TextReportCommandMoveFieldRight()
        {
            Descriptor = Localizable.Commands.TextReportCommandMoveFieldRight;
            ToolbarImage = IconManager.GetImage(Localizable.Images.RmRight16);
        }

        public override bool Enabled => base.Enabled && CurrentField.PositionType == FieldPositionType.Specified &&
                                        !CurrentField.IsCalculated;

        protected override void Perform()
        {
            LayoutViewer.MoveFieldMarkers(1);
        }
    }

    public class TextReportCommandIncreaseLength : TextReportCommandField
    {
        public TextReportCommandIncreaseLength()
        {
            Descriptor = Localizable.Commands.TextReportCommandIncreaseLength;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Inc_FieldLength);
        }

        /// <summary>
        /// Length changes apply only to fields of length type Specified.
        /// </summary>
        public override bool Enabled => base.Enabled && CurrentField.LengthType.Equals(FieldLengthType.Specified);

        protected override void Perform()
        {
            // Passes +1; DecreaseLength passes -1 to the same method.
            LayoutViewer.ChangeFieldLength(1);
        }
    }

    public class TextReportCommandDecreaseLength : TextReportCommandField
    {
        public TextReportCommandDecreaseLength()
        {
            Descriptor = Localizable.Commands.TextReportCommandDecreaseLength;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Dec_FieldLength);
        }

        public override bool Enabled => base.Enabled && CurrentField.LengthType.Equals(FieldLengthType.Specified);

        protected override void Perform()
        {
            LayoutViewer.ChangeFieldLength(-1);
        }
    }

    public class TextReportCommandAutoDetermineFieldSize : TextReportCommandField
    {
        public TextReportCommandAutoDetermineFieldSize()
        {
            Descriptor = Localizable.Commands.TextReportCommandAutoDetermineFieldSize;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Auto_FieldLength);
        }


        /// <summary>
        /// Automatic sizing applies only to fields of length type Specified.
        /// </summary>
        public override bool Enabled => base.Enabled && CurrentField.LengthType.Equals(FieldLengthType.Specified);

        protected override void Perform()
        {
            // The layout viewer works out the size, and the command passes no value.
            LayoutViewer.AutoDetermineFieldSize();
        }
    }
}
