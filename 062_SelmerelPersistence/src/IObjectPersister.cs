// ReSharper disable once CheckNamespace

using Selmerel.Core;
using System.Data;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;

namespace Selmerel.Persistence;

/// <summary>
/// Declares the contract for storing IPersistable objects in a database, addressed by numeric id or
/// by name, and for moving them to and from XML. Many operations come in overloads that also take
/// an open IDbConnection, and some take an IDbTransaction as well, so the call can share a caller's
/// connection or transaction. Besides load, save, save-as and delete, it covers name and id lookup,
/// listing with extra elements and a where clause, XML files, streams and stored XML, creation from
/// templates, cloning, and dirty-flag checks.
/// </summary>
public interface IObjectPersister
{
    UserInfo UserInfo { get; set; }
    string ArchivePath { get; set; }
    IArchive Archive { get; set; }

    IPersistable Load(long id);

    IPersistable Load(long id, bool throwNotFoundError);
    IPersistable Load(long id, IDbConnection connection, bool throwNotFoundError);
    IPersistable Load(long id, IDbConnection connection);
    IPersistable Load(long id, IDbConnection connection, IDbTransaction transaction);
    IPersistable Load(string name);
    IPersistable Load(string name, IDbConnection connection);
    long GetIdFromName(string name);
    string GetNameFromId(long id);
    bool NameExists(string name);

    void SaveAs(IPersistable obj, string newName);
    void SaveAs(IPersistable obj, string newName, IDbConnection connection);
    void SaveAs(IPersistable obj, string newName, IDbConnection connection, IDbTransaction transaction);
    void Save(IPersistable obj);
    void Save(IPersistable obj, IDbConnection connection);
    void Save(IPersistable obj, IDbConnection connection, IDbTransaction transaction);
    void Delete(long id);
    void Delete(long id, IDbConnection connection);
    void Delete(long id, IDbConnection connection, IDbTransaction transaction);
    void Delete(string name);

    PersistableList GetList(int maxCount = 0);

    PersistableList GetList(List<string> additionalElements, string whereClause, int maxCount = 0);
    IPersistable LoadXmlFromFile(string filePath);
    IPersistable LoadXmlFromFile(string filePath, IFileContext context);
    Task<IPersistable> LoadXmlFromFileAsync(string filePath, IFileContext context);
    IPersistable LoadXmlFromStream(string filePath, Stream fileStream);
    IPersistable LoadXml(string xml);
    IPersistable LoadXml(TextReader reader, string filePath);
    void SaveXmlToFile(long id, string filePath, IFileContext context = null);
    void SaveXmlToFile(long id, string filePath, IDbConnection connection);
    void SaveXmlToFile(string name, string filePath, IFileContext context = null);
    void SaveXmlToFile(string name, string filePath, IDbConnection connection);
    void SaveXmlToFile(IPersistable obj, string filePath, IFileContext context = null);
    void SaveXmlToDb(long id, string xml);
    void SaveXmlToDb(string name, string xml);
    string GetXmlData(IPersistable obj);
    string GetRawXml(long id);
    void CreateAndSaveInstance(string filePath, IFileContext context);
    IPersistable CreateFromTemplate(string templateName);
    IPersistable CreateFromTemplate(long id);
    IPersistable CreateFromTemplate(IPersistable obj);
    IPersistable CloneObject(IPersistable obj);
    void ResetDirtyFlag(IPersistable obj);
    bool CheckIfDirty(IPersistable obj);
}
