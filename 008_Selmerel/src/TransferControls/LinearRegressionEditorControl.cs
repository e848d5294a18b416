/*
 * Declares an empty class with no members and no base type.
 */
namespace Selmerel.TransferControls;

public class LinearRegressionEditorControl
{
}
