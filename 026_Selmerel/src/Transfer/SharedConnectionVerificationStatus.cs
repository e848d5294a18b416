/*
 * Values start at 1, so the default zero matches no member.
 */
namespace Selmerel.Transfer
{
    public enum SharedConnectionVerificationStatus
    {
        VerifiedSuccessfully = 1,
        VerifiedWithErrors = 2,
        VerifiedWithWarnings = 3
    }
}
