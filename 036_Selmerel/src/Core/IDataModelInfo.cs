using Microsoft.OData.Edm;
using System;
using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// A data model, physical or virtual, with its EDM model and status.
/// </summary>
public interface IDataModelInfo : IQueryMetaProvider
{
    /// <summary>
    /// The data model's name, which also names its OData service.
    /// </summary>
    string Name { get; }
    IDbDataModel DataModel { get; }
    ErrorInfo ErrorInfo { get; }
    VirtualDbStatus Status { get; }
    bool IsVirtualModel { get; }

    // indicates whether all data source connections used in the virtual data model are
    // the same instance--if not, it's not possible to perform cross-database queries
    bool AreAllDbinfoSameInstance { get; }
    /// <summary>
    /// OData EDM model built from the data model.
    /// </summary>
    EdmModel EdmModel { get; }
    /// <summary>
    /// Time of the last update, usable to tell when the model is stale.
    /// </summary>
    DateTime UpdateDtTm { get; }
    IServerComponentHost Host { get; }
    IRecordReader CreateReader(object aql);
    IEnumerable<IMetaElement> GetPrimaryKeyFields(string actionName);
    /// <summary>
    /// Maps a path of segments onto an entity name.
    /// </summary>
    string GetEntityNameForPath(IReadOnlyList<string> path);
    MetaObject CreateMetaObject(string aql);
    public string CurrentView { get; }
    IEnumerable<string> ViewEntities { get; }
}
