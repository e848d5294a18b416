/*
 * Immutable value holding three strings, a key, a field image and an expression-field image, all
 * set together through its constructor.
 */
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;

public readonly struct DataPrepFieldImagesDto
{
    public readonly string FieldImageKey;
    public readonly string FieldImage;
    public readonly string ExpressionFieldImage;

    public DataPrepFieldImagesDto(string fieldImageKey, string fieldImage, string expressionFieldImage)
    {
        FieldImageKey = fieldImageKey;
        FieldImage = fieldImage;
        ExpressionFieldImage = expressionFieldImage;
    }
}
