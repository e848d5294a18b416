/*
 * Menu and toolbar command that removes a rule through its multiple key resolution control. Its
 * enabled state mirrors the control's canRemoveRule flag.
 */
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModelCommandMultipleResolutionRemoveRule : MultipleKeyResolutionControlCommandBase
{
    #region Constructors

    public DataModelCommandMultipleResolutionRemoveRule(MultipleKeyResolutionControlWPF control)
        : base(control)
    {
        Descriptor = Commands.DataModelCommandMultipleKeyResolutionRemoveRule;

        var image = IconManager.GetImage(Images.RemoveRule);

        MenuImage = image;

        ToolbarImage = image;
    }

    #endregion

    #region Public properties

    public override bool Enabled
    {
        // The command has no enable logic of its own; whatever canRemoveRule reports at query time
        // is used.
        get { return multipleKeyResolutionControl.canRemoveRule; }
    }

    #endregion

    #region Protected methods

    protected override void Perform()
    {
        try
        {
            // With a null control nothing happens. Exceptions from RemoveRule are shown in an
            // error box rather than propagated.
            multipleKeyResolutionControl?.RemoveRule();
        }
        catch (Exception e)
        {
            InfoBoxWPF.ShowError(e);
        }
    }

    #endregion
}
