/*
 * A plain list of resolver results that also serves as an IResolverResultCollection, adding no
 * members.
 */
#pragma warning disable 436

using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal
{
    internal class ResolverResultList : List<IResolverResult>, IResolverResultCollection
    {
    }
}
