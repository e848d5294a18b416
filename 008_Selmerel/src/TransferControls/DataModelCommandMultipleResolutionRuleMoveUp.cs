/*
 * Menu and toolbar command that moves a rule up through its multiple key resolution control. Its
 * enabled state mirrors the control's canMoveUp flag.
 */
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelCommandMultipleResolutionRuleMoveUp : MultipleKeyResolutionControlCommandBase
{
    #region Constructors

    public DataModelCommandMultipleResolutionRuleMoveUp(MultipleKeyResolutionControlWPF control)
        : base(control)
    {
        Descriptor = Commands.DataModelCommandMultipleKeyResolutionRuleMoveUp;

        var image = IconManager.GetImage(Images.UpArrow16);

        MenuImage = image;

        ToolbarImage = image;
    }

    #endregion

    #region Public properties

    public override bool Enabled
    {
        // The command has no enable logic of its own; whatever canMoveUp reports when queried is
        // used.
        get { return multipleKeyResolutionControl.canMoveUp; }
    }

    #endregion

    #region Protected methods

    protected override void Perform()
    {
        try
        {
            // With a null control nothing happens. Exceptions from MoveUp are shown in an error
            // box rather than propagated.
            multipleKeyResolutionControl?.MoveUp();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    #endregion
}
