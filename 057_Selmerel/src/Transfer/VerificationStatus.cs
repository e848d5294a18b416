/*
 * Verification states; NotVerified is zero and the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    
    public enum VerificationStatus
    {
        NotVerified, 
        VerifiedSuccessfully, 
        ErrorsInVerification
    }
}
