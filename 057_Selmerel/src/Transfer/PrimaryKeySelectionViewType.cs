/*
 * Primary key selection views; CandidateKeys is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum PrimaryKeySelectionViewType
    {
        CandidateKeys,
        ProfiledField
    }
}
