/*
 * Models a call graph of named functions. Each node holds the element paths it reads and the
 * functions it calls, and the graph is a named list of nodes. The graph can list the distinct
 * names of $-prefixed functions reachable from its nodes, and it can search for a call cycle. The
 * search walks calls depth first, resolves each callee by name to its graph node, and keeps a
 * breadcrumb of the current path. The first callee already on that path ends the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.RulesEngine;

public class DollarFunctionDependency : NamedBase
{
    public readonly ObjectPathDictionaryNoValue Elements = new ObjectPathDictionaryNoValue();
    /// <summary>
    /// Callee entries can be separate objects from the graph's nodes of the same name. The cycle
    /// search resolves them by name through the graph.
    /// </summary>
    public readonly List<DollarFunctionDependency> Functions = new List<DollarFunctionDependency>();
}

public class DollarFunctionGraph : NamedObjectList<DollarFunctionDependency>
{
    public IEnumerable<string> DollarFunctionsUsed
    {
        get
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            AddFunctions(dictionary, this);
            // Names are stored without the "$", so "$Total" reached from several nodes is listed
            // once as "Total".
            return dictionary.Values.ToArray();
        }
    }

    public DollarFunctionDependency[] GetCircular()
    {
        NamedObjectList<DollarFunctionDependency> breadCrumb = new NamedObjectList<DollarFunctionDependency>();
        foreach (DollarFunctionDependency item in this)
        {
            // Each node is tried as a starting point with a breadcrumb holding only that node, and
            // it is removed again before the next one.
            breadCrumb.Add(item);
            DollarFunctionDependency dollarFunctionDependency = Find(item, breadCrumb);
            if (dollarFunctionDependency != null)
            {
                return BuildPath(breadCrumb, dollarFunctionDependency);
            }

            breadCrumb.RemoveAt(breadCrumb.Count - 1);
        }

        return null;
    }

    private void AddFunctions(Dictionary<string, string> dictionary, IEnumerable<DollarFunctionDependency> items)
    {
        foreach (DollarFunctionDependency item in items)
        {
            if (item.Name.StartsWith("$"))
            {
                var si = item.Name.Substring(1);
                dictionary[si] = si;
            }

            AddFunctions(dictionary, item.Functions);
        }
    }

    /// <summary>
    /// Returns the breadcrumb from the first entry whose name matches the found node to the end,
    /// then the found node again. For example, breadcrumb A, B, C with B found gives B, C, B.
    /// </summary>
    private static DollarFunctionDependency[] BuildPath(NamedObjectList<DollarFunctionDependency> breadCrumb, DollarFunctionDependency found)
    {
        var funcs = new List<DollarFunctionDependency>();
        var flag = false;
        foreach (var funDep in breadCrumb)
        {
            if (funDep.Name == found.Name || flag)
            {
                funcs.Add(funDep);
                flag = true;
            }
        }

        funcs.Add(found);
        return funcs.ToArray();
    }

    public DollarFunctionDependency Find(DollarFunctionDependency dep, NamedObjectList<DollarFunctionDependency> breadCrumb)
    {
        foreach (var dollarFunctionDependency in dep.Functions)
        {
            // A callee already on the current path closes a cycle and is returned at once.
            if (breadCrumb.Contains(dollarFunctionDependency))
            {
                return dollarFunctionDependency;
            }

            // A call to a function that is not in the graph is skipped, and its
            // later calls are still checked.
            if (!Contains(dollarFunctionDependency.Name))
            {
                continue;
            }

            var group = this[dollarFunctionDependency.Name];
            // The callee's graph node is pushed before recursing and popped afterwards, so the
            // breadcrumb reflects only the branch being searched.
            breadCrumb.Add(group);
            var dollarFunctionDependency2 = Find(group, breadCrumb);
            if (dollarFunctionDependency2 != null)
            {
                return dollarFunctionDependency2;
            }

            breadCrumb.RemoveAt(breadCrumb.Count - 1);
        }

        return null;
    }
}
