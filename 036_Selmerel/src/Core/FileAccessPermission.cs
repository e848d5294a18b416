/*
 * Limits file access to one user or opens it to all.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum FileAccessPermission
{
    Self, //Current User
    [EnumDescription("Everyone")]
    Public
}
