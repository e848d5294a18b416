/*
 * Exception type with no members of its own or extra data.
 */
using System;

namespace Selmerel.QueryEditor.Api_Browser
{
    public class NoEndpointsException : Exception
    {
    }
}
