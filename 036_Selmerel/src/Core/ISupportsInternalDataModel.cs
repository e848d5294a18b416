/*
 * Builds an IDataModel either from a DbConnection or from DatabaseInfo.
 */
using System.Collections.Concurrent;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selmerel.Core;

public interface ISupportsInternalDataModel
{
    IDataModel GetModel(DbConnection connection);

    IDataModel GetModel(DatabaseInfo dbInfo);
}
