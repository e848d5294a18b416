/*
 * The answers an overwrite prompt returns, for one file or for all.
 */
namespace Selmerel.BaseControls.Exception_and_Information_Controls_WPF
{
    public enum OverwriteResult
    {
        Yes = 0,
        YesToAll = 1,
        No = 2,
        NoToAll = 3
    }
}
