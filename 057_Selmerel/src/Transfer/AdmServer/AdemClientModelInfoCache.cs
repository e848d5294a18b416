/*
 * Keeps one data model description per database connection string and asks the server on every
 * call whether the cached copy is still current. The cached copy's update time, or the default
 * date when nothing is cached, goes to GetDbMetadata; a fresh answer returns the cached object,
 * otherwise the returned XML is parsed and replaces the entry.
 */
using System.Collections.Concurrent;
using Adm.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Transfer.AdmServer;

public class AdemClientModelInfoCache : AppContextComponent, IAdemClientModelInfoCache
{
    /// <summary>
    /// Keys compare case-insensitively, so connection strings differing only in letter case share
    /// one entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, IDataModelInfo> CachedModels = new(StringComparer.InvariantCultureIgnoreCase);
    
    public IDataModelInfo GetModelInfo(DatabaseInfo dbInfo)
    {
        try
        {
            var connectionString = dbInfo.GetDetail(true);
            
            // get current cached copy
            if (!CachedModels.TryGetValue(connectionString, out var currentCachedCopy))
            {
                currentCachedCopy = null;
            }
            var currentDt = currentCachedCopy?.UpdateDtTm ?? default;

            using var con = (AdmConnection)dbInfo.CreateAndOpenConnection();

            var retVal = con.Server.GetDbMetadata(dbInfo.Database, currentDt);

            if (retVal.CacheIsFresh)
            {
                return currentCachedCopy;
            }
            
            DataModelInfo newVer = XmlConverter.XmlToClassObject<DataModelInfo>(retVal.DataModelInfoXml);
            CachedModels.TryRemove(connectionString, out _);
            CachedModels.TryAdd(connectionString, newVer);
                
            return newVer;
        }
        catch (Exception e)
        {
            // Any failure, including connection, metadata or XML parsing errors, surfaces as
            // DbProviderException with the original as inner exception.
            throw new DbProviderException(e.Message, e);
        }
    }
}
