/*
 * User type for external accounts, adding nothing to User.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceSkeleton.Services;

public class ExternalUser : User
{
    public ExternalUser() : base()
    {
    }
}
