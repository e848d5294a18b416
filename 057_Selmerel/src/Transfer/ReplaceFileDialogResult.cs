/*
 * Answers to a replace-file prompt: Yes, the default, No, or Cancel.
 */
namespace Selmerel.Transfer
{
    public enum ReplaceFileDialogResult
    {
        Yes,
        No,
        Cancel
    }
}
