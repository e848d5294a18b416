/*
 * Abstract base for the multiple key resolution commands. It keeps the control given to its
 * constructor in a settable property, which subclasses read when performing or when reporting
 * whether they are enabled.
 */
using Selmerel.DataTransfer.Wizards;
using Selmerel.IDE;

namespace Selmerel.TransferControls;

public abstract class MultipleKeyResolutionControlCommandBase : CommandBase
{
    #region Constructors

    public MultipleKeyResolutionControlCommandBase(MultipleKeyResolutionControlWPF control)
    {
        multipleKeyResolutionControl = control;
    }

    #endregion

    #region Properties

    public MultipleKeyResolutionControlWPF multipleKeyResolutionControl { get; set; }

    #endregion
}
