/*
 * Named data model view that exposes its view name and its action names.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
    public interface IDataModelView
    {
        string Name { get; set; }
        string ViewName { get; }
        IEnumerable<string> ActionNames { get; }
    }
}
