/*
 * Menu and toolbar command that asks its multiple key resolution control to add a rule. One image
 * is used for both the menu and toolbar entries.
 */
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelCommandMultipleResolutionAddRule : MultipleKeyResolutionControlCommandBase
{
    #region Constructors

    public DataModelCommandMultipleResolutionAddRule(MultipleKeyResolutionControlWPF control)
        : base(control)
    {
        Descriptor = Commands.DataModelCommandMultipleKeyResolutionAddRule;

        var image = IconManager.GetImage(Images.AddRule);

        MenuImage = image;

        ToolbarImage = image;
    }

    #endregion

    #region Protected methods

    protected override void Perform()
    {
        try
        {
            // With a null control this does nothing. Any exception from AddRule is shown in an
            // error box instead of propagating to the caller.
            multipleKeyResolutionControl?.AddRule();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    #endregion
}
