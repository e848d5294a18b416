/*
 * Menu and toolbar command that asks its multiple key resolution control to edit the current
 * rule's name. One image serves both entries.
 */
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelCommandMultipleResolutionEditRuleName : MultipleKeyResolutionControlCommandBase
{
    #region Constructors

    public DataModelCommandMultipleResolutionEditRuleName(MultipleKeyResolutionControlWPF control)
        : base(control)
    {
        Descriptor = Commands.DataModelCommandMultipleKeyResolutionEditRuleName;

        var image = IconManager.GetImage(Images.EditIcon16);

        MenuImage = image;

        ToolbarImage = image;
    }

    #endregion

    #region Protected methods

    protected override void Perform()
    {
        try
        {
            // With a null control nothing happens. Exceptions from EditRuleName are shown in an
            // error box rather than thrown to the caller.
            multipleKeyResolutionControl?.EditRuleName();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    #endregion
}
