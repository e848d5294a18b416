/*
 * Menu and toolbar command that moves a rule down through its multiple key resolution control. Its
 * enabled state mirrors the control's canMoveDown flag.
 */
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelCommandMultipleResolutionRuleMoveDown : MultipleKeyResolutionControlCommandBase
{
    #region Constructors

    public DataModelCommandMultipleResolutionRuleMoveDown(MultipleKeyResolutionControlWPF control)
        : base(control)
    {
        Descriptor = Commands.DataModelCommandMultipleKeyResolutionRuleMoveDown;

        var image = IconManager.GetImage(Images.DownArrow16);

        MenuImage = image;

        ToolbarImage = image;
    }

    #endregion

    #region Public properties

    public override bool Enabled
    {
        // The command has no enable logic of its own; whatever canMoveDown reports when queried is
        // used.
        get { return multipleKeyResolutionControl.canMoveDown; }
    }

    #endregion

    #region Protected methods

    protected override void Perform()
    {
        try
        {
            // With a null control nothing happens. Exceptions from MoveDown are shown in an error
            // box rather than propagated.
            multipleKeyResolutionControl?.MoveDown();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    #endregion
}
