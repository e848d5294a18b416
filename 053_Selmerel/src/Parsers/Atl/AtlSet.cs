/*
 * An abstract base for set nodes. It adds nothing to AtlBase.
 */
using System.Linq.Expressions;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public abstract class AtlSet : AtlBase
{
    protected AtlSet()
    {
    }
}
