/*
 * Names HTTP methods, plus All as an extra member.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum HttpMethodTypes
    {
        Get,
        Put,
        Patch,
        Post,
        Delete,
        All
    }
