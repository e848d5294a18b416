/*
 * Reads and writes ResourceCatalogArtifact rows through the inherited host persister, and most
 * public calls open their own connection. Most methods that change artifacts end by calling Sync
 * on a vector-database catalog persister, so that index is refreshed after the table changes.
 * SaveArtifact stores the row, reads it back by path, and grants an Owner permission to the named
 * user on the same connection. DeleteArtifact first clears the rows that depend on the artifact
 * and then the artifact itself, all inside one serializable transaction. Lookups either fill a
 * CatalogArtifactFilter for the inherited Query or build an Oql SQL tree that is rendered through
 * DbInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Oql;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

/// <summary>
/// Adds to the generic host persister the catalog rules for owner permissions, cascading deletes,
/// filtering out internal artifacts and attaching project catalogs.
/// </summary>
public class ResourceCatalogArtifactPersister : HostDbPersisterWithParams<ResourceCatalogArtifact>
{
  /// <summary>
  /// The helper persisters handle related tables: five of them are cleared in BeforeArtifactDelete,
  /// the user and permission ones are used by SaveArtifact, and the DTO one runs searches.
  /// </summary>
  private readonly ResourceCatalogArtifactDTOPersister _ResourceCatalogArtifactDTOPersister;
  private readonly FieldsPersister _FieldsPersister;
  private readonly ResourceCatalogGlossaryPersister _ResourceCatalogGlossaryPersister;
  private readonly ApiPermissionsPersister _ApiPermissionsPersister;
  private readonly RCARequestsPersister _RCARequestsPersister;
  private readonly HierarchicalFieldPersister _HierarchicalFieldPersister;
  private readonly AUserPersister _AUserPersister;

  /// <summary>
  /// Sync takes no arguments, so each call refreshes from the table as a whole and is not told
  /// which rows changed.
  /// </summary>
  private readonly ISyncVectorDatabaseCatalogTable _VectorDbSync;

  /// <summary>
  /// Every helper persister is built from the same host.
  /// </summary>
  public ResourceCatalogArtifactPersister(ICreatesConnection host) : base(host)
  {
    _ResourceCatalogArtifactDTOPersister = new ResourceCatalogArtifactDTOPersister(host);
    _FieldsPersister = new FieldsPersister(host);
    _ResourceCatalogGlossaryPersister = new ResourceCatalogGlossaryPersister(host);
    _ApiPermissionsPersister = new ApiPermissionsPersister(host);
    _RCARequestsPersister = new RCARequestsPersister(host);
    _HierarchicalFieldPersister = new HierarchicalFieldPersister(host);
    _AUserPersister = new AUserPersister(host);
    _VectorDbSync = new CatalogVectorDatabasePersister(host);
  }

  /// <summary>
  /// Mirrors the host constructor, so every helper is built from the same DatabaseInfo as the base
  /// class.
  /// </summary>
  public ResourceCatalogArtifactPersister(DatabaseInfo dbInfo) : base(dbInfo)
  {
    _ResourceCatalogArtifactDTOPersister = new ResourceCatalogArtifactDTOPersister(dbInfo);
    _FieldsPersister = new FieldsPersister(dbInfo);
    _ResourceCatalogGlossaryPersister = new ResourceCatalogGlossaryPersister(dbInfo);
    _ApiPermissionsPersister = new ApiPermissionsPersister(dbInfo);
    _RCARequestsPersister = new RCARequestsPersister(dbInfo);
    _HierarchicalFieldPersister = new HierarchicalFieldPersister(dbInfo);
    _AUserPersister = new AUserPersister(dbInfo);
    _VectorDbSync = new CatalogVectorDatabasePersister(dbInfo);
  }
  
  /// <summary>
  /// Saves the artifact, then adds an Owner permission for the user whose name is given in owner.
  /// </summary>
  public void SaveArtifact(ResourceCatalogArtifact artifact, string owner)
  {
    using var connection = CreateAndOpenConnection();

    // The reread by ArtifactPath gives the permission the artifact's stored Id; that lookup opens
    // a second connection of its own.
    Save(artifact, connection);

    //the following two methods are for setting artifact ownership permissions to select user who published the item
    var savedArtifact = GetArtifactByArtifactPath(artifact.ArtifactPath);
    var user = _AUserPersister.GetUserInfoByUserName(owner);

    // If either lookup fails, the method returns with the artifact saved but with no permission
    // and no Sync call.
    if (savedArtifact is null || user is null)
      return;

    // The permission name joins the artifact name and the user id; for example, an artifact named
    // Sales and user id 42 give Sales_42.
    var permission = new ApiPermissions()
    {
      PermissionLevel = "Owner",
      RoleUserId = user.Id,
      ResourceId = savedArtifact.Id,
      CreateDtTm = DateTime.Now,
      CreatedBy = owner,
      UpdateDtTm = DateTime.Now,
      GroupId = -1L,
      UpdatedBy = owner,
      Name = $"{savedArtifact.Name}_{user.Id}",
      IsActive = true
    };

    // Uses the connection opened at the start of the method, which stays open until the method
    // ends.
    _ApiPermissionsPersister.SavePermission(permission, connection);

    _VectorDbSync.Sync();
  }
    
  /// <summary>
  /// Gets ResourceCatalogArtifacts with supplied deploymentID
  /// </summary>
  /// <returns> List of artifacts </returns>
  public List<ResourceCatalogArtifact> GetResourceCatalogArtifactListByDeploymentID(long deploymentID)
  {
    // Gives the same result as GetArtifactsByDeploymentId, but typed as a List.
    var filter = new CatalogArtifactFilter()
    {
      DeploymentId = deploymentID
    };

    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).ToList();
  }

  /// <summary>
  /// Uses the caller's connection and DatabaseInfo and sends one insert per artifact, with no
  /// transaction opened here.
  /// </summary>
  public void SaveArtifactBulk(List<ResourceCatalogArtifact> artifacts,
    IDbConnection conn, DatabaseInfo dbInfo)
  {
    foreach (var artifact in artifacts)
    {
      var insertQuery = BuildInsert(artifact);
      var sqlCmd = dbInfo.GenerateSql(insertQuery);
      RunSqlNonQuery(sqlCmd, conn);
    }

    // Sync runs once after the loop, and it also runs when the list is empty.
    _VectorDbSync.Sync();
  }

  /// <summary>
  /// Removes every row that refers to the artifact before the artifact row is deleted; the
  /// transaction is passed on so all these deletes commit or roll back together.
  /// </summary>
  private void BeforeArtifactDelete(long artifactID, IDbConnection connection,
    IDbTransaction transaction = null)
  {
    _FieldsPersister.DeleteFieldsByArtifactID(artifactID, connection, transaction);
    _ResourceCatalogGlossaryPersister.DeleteArtifactGlossaryByArtifactID(artifactID, connection, transaction);
    _ApiPermissionsPersister.DeleteApiPermissionsByArtifactID(artifactID, connection, transaction);
    _RCARequestsPersister.DeleteRequestByArtifactID(artifactID, connection, transaction);
    _HierarchicalFieldPersister.DeleteHierarchicalFieldByArtifactID(artifactID, connection, transaction);
  }


  public int DeleteArtifact(ResourceCatalogArtifact artifact)
  {
    using var connection = CreateAndOpenConnection();
    // If any delete throws, the transaction is disposed without a commit and ADO.NET rolls it
    // back, so neither the dependent rows nor the artifact row are removed.
    using var transaction = connection.BeginTransaction(IsolationLevel.Serializable);
    BeforeArtifactDelete(artifact.Id, connection, transaction);
    var deletedRow = Delete(artifact, connection, transaction);
    
    transaction.Commit();
    // Sync runs only after the commit, so the index sees only deletes that are final.
    _VectorDbSync.Sync();
    return deletedRow;
  }

  private void EnableLast(IDbConnection connection, ResourceCatalogArtifact artifact)
  {
    var query = new SqlUpdate(tableName: "ResourceCatalogArtifact");
    query.AddSet("ResourceCatalogArtifact", true);

    var subquery = GenerateSubquery();


    query.Where = new SqlWhere
    {
      Expression = new SqlBinaryOperator(new SqlColumn("ArtifactPath", "ResourceCatalogArtifact"),
                        new SqlSubquery() { SubQuery = subquery },
                        SqlBinaryOperatorType.In)
    };

    var update = DbInfo.GenerateSql(query);
    Provider.ExecuteNonQuery(update, connection);

    SqlQuery GenerateSubquery()
    {
      var subQuery = new SqlQuery
      {
        Topn = new SqlTopn(1),
        Select = new SqlSelect()
      };

      subQuery.Where = new SqlWhere()
      {
        Expression = new SqlBinaryOperator(new SqlColumn("ArtifactPath", "ResourceCatalogArtifact"),
                          new SqlConstant(artifact.ArtifactPath, DataType.String),
                          SqlBinaryOperatorType.Equal)
      };
      subQuery.OrderBy = new SqlOrderBy();
      subQuery.OrderBy.AddColumn("CreateDtTm", null, false);
      return subQuery;
    }
  }

  public void DeleteArtifactsByDeploymentId(long deploymentId)
  {
    var deleteSql = new SqlDelete()
    {
      Table = new SqlTable("ResourceCatalogArtifact")
    };

    var idColumn = new SqlColumn("DeploymentId")
    {
      TableAlias = "ResourceCatalogArtifact"
    };

    deleteSql.Where = new SqlWhere()
    {
      Expression = new SqlBinaryOperator
      {
        Left = idColumn,
        Right = new SqlSnippetExpression($"{deploymentId}")
      }
    };

    // Opens its own connection; this delete does not call BeforeArtifactDelete for the artifacts
    // it removes.
    using var connection = CreateAndOpenConnection();
    RunSqlNonQuery(deleteSql, connection);

    _VectorDbSync.Sync();
  }

  /// <summary>
  /// Deletes all given ids in one statement; for ids 3, 7 and 9 the condition becomes Id IN
  /// (3,7,9).
  /// </summary>
  public void DeleteArtifactsByIds(IEnumerable<long> artifactIds)
  {
    var deleteSql = new SqlDelete()
    {
      Table = new SqlTable("ResourceCatalogArtifact")
    };

    var idColumn = new SqlColumn("Id")
    {
      TableAlias = "ResourceCatalogArtifact"
    };

    deleteSql.Where = new SqlWhere()
    {
      Expression = new SqlBinaryOperator
      {
        Left = idColumn,
        Right = new SqlSnippetExpression("(" + artifactIds.ToDelimitedString(",") + ")"),
        Operator = SqlBinaryOperatorType.In
      }
    };

    // Dependent rows are not cleared here, unlike in DeleteArtifact.
    using var connection = CreateAndOpenConnection();
    RunSqlNonQuery(deleteSql, connection);

    _VectorDbSync.Sync();
  }

  public List<ResourceCatalogArtifact> GetAllArtifacts(bool getActiveOnly = true)
  {
    return GetAllArtifactsWithFlag(getActiveOnly);
  }

  /// <summary>
  /// Returns artifacts of every type except Chart, Table and KPI, and can also be limited to active
  /// rows.
  /// </summary>
  private List<ResourceCatalogArtifact> GetAllArtifactsWithFlag(bool getActiveOnly)
  {
    using var connection = CreateAndOpenConnection();

    var sql = new SqlQuery
    {
      Select = new SqlSelect()
    };

    sql.Select.AddStar();
    sql.From = new SqlFrom(new TableInfo("ResourceCatalogArtifact"));

    sql.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.Chart, SqlBinaryOperatorType.NotEqual);
    sql.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.Table, SqlBinaryOperatorType.NotEqual);
    sql.Where.AddBinaryExpression("ArtifactType", CatalogArtifactCategory.KPI, SqlBinaryOperatorType.NotEqual);

    // IsActive is compared with the string "true", not with a boolean parameter.
    if (getActiveOnly)
      sql.Where.AddBinaryExpression("IsActive", "true", SqlBinaryOperatorType.Equal);

    var artifacts = RunQuery(sql, connection).ToList();
    // Drops artifacts whose names appear in DhdConstants.GetPlotNames, matching on exact Name.
    var artifactList = FilterInternalArtifacts(artifacts);

    artifactList.ForEach(artifact =>
    {
      // Guid.Empty means the artifact has no project catalog, so the lookup is skipped and
      // ProjectCatalog keeps its current value.
      if (artifact.ProjectCatalogId == Guid.Empty)
      {
        return;
      }

      // Runs one ProjectCatalog query per linked artifact on the shared connection and takes the
      // first row found.
      var localCatalogList = GetProjectCatalogById(artifact.ProjectCatalogId, connection);
      if (localCatalogList != null && localCatalogList.Count > 0)
      {
        artifact.ProjectCatalog = localCatalogList[0];
      }
    });

    return artifactList;
  }

  /// <summary>
  /// Returns null when no ProjectCatalog has the id; otherwise it returns the artifacts of that
  /// catalog's deployment, each with ProjectCatalog set to the catalog.
  /// </summary>
  public List<ResourceCatalogArtifact> GetArtifactByCatalogId(Guid catalogId)
  {
    using var connection = CreateAndOpenConnection();

    var catalog = GetProjectCatalogById(catalogId, connection)
      .FirstOrDefault();

    if (catalog is null)
    {
      return null;
    }

    // GetArtifactsByDeploymentId opens a second connection while this one is still open.
    var localCatalogArtifacts = GetArtifactsByDeploymentId(catalog.DeploymentId).ToList();

    if (localCatalogArtifacts is null && localCatalogArtifacts.Count > 0)
    {
      return null;
    }

    localCatalogArtifacts.ForEach(a => a.ProjectCatalog = catalog);

    return localCatalogArtifacts;
  }

  private List<ProjectCatalog> GetProjectCatalogById(Guid catalogId, IDbConnection connection)
  {
    // A separate persister typed for ProjectCatalog is built because the base class maps rows only
    // to ResourceCatalogArtifact.
    var projectCatalogPersister = new DbPersister2<ProjectCatalog>(Host.DbInfo, true);

    var sql = new SqlQuery
    {
      Select = new SqlSelect()
    };

    sql.Select.AddStar();
    sql.From = new SqlFrom(new TableInfo("ProjectCatalog"));
    // The SQL filters on Id, so at most the rows with that Guid are returned.
    sql.Where.AddBinaryExpression("Id", catalogId, SqlBinaryOperatorType.Equal);

    var localCatalogList = projectCatalogPersister
      .RunSqlQuery(sql, connection, null, false)
      .ToList();

    return localCatalogList;
  }

  private List<ResourceCatalogArtifact> FilterInternalArtifacts(IEnumerable<ResourceCatalogArtifact> catalogArtifacts)
  {
    var internalArtifactNames = DhdConstants.GetPlotNames();
    return catalogArtifacts.Where(artifact => !internalArtifactNames.Contains(artifact.Name)).ToList();
  }

  public List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter)
  {
    using var connection = CreateAndOpenConnection();
    return SearchArtifacts(catalogArtifactWebFilter, connection).ToList();
  }

  /// <summary>
  /// Hands the whole search to the DTO persister, which returns artifacts together with their
  /// glossary data.
  /// </summary>
  private IEnumerable<ResourceCatalogArtifactWithGlossary> SearchArtifacts(
    CatalogArtifactWebFilter catalogArtifactWebFilter, IDbConnection connection)
  {
    return _ResourceCatalogArtifactDTOPersister.PerformSearch(catalogArtifactWebFilter, connection);
  }

  /// <summary>
  /// Counts matches for the web filter and adds exclusions: the Chart, Table and KPI types,
  /// inactive rows, and a fixed list of names.
  /// </summary>
  public int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter)
  {
    using var connection = CreateAndOpenConnection();
    var queryForCount = GetTotalCountForFilterQuery(catalogArtifactWebFilter);
    queryForCount.Where.AddBinaryExpression("ArtifactType",
      CatalogArtifactCategory.Chart, SqlBinaryOperatorType.NotEqual);
    queryForCount.Where.AddBinaryExpression("ArtifactType",
      CatalogArtifactCategory.Table, SqlBinaryOperatorType.NotEqual);
    queryForCount.Where.AddBinaryExpression("ArtifactType",
      CatalogArtifactCategory.KPI, SqlBinaryOperatorType.NotEqual);
    // These two conditions are qualified with the ResourceCatalogArtifact alias, so they bind to
    // that table in the count query.
    queryForCount.Where.AddBinaryExpression("IsActive", "true",
      SqlBinaryOperatorType.Equal, "ResourceCatalogArtifact");
    queryForCount.Where.AddBinaryExpression("Name",
      new SqlSnippetExpression(
        "('LineChart','PieChart','BarChart','PublishingLogsGrid','TotalRequest','AvgResponse','ReqPerSecond')"),
      SqlBinaryOperatorType.NotIn, "ResourceCatalogArtifact");

    var sql = DbInfo.GenerateSql(queryForCount);
    // ExecuteScalar returns an object, so Convert.ToInt32 turns the provider's numeric count into
    // an int.
    return Convert.ToInt32(Provider.ExecuteScalar(sql, connection));
  }

  private SqlQuery GetTotalCountForFilterQuery(CatalogArtifactWebFilter catalogArtifactWebFilter)
  {
    // The builder starts from a count query over ResourceCatalogArtifact and applies the web
    // filter's conditions to it.
    var query = SqlDomBuilder.BuildQueryDomForCount(typeof(ResourceCatalogArtifact));
    var queryBuilder = new ResourceCatalogSearchQueryBuilder(query, catalogArtifactWebFilter);
    var countQuery = queryBuilder.BuildForCount();
    return countQuery;
  }

  public ResourceCatalogArtifact GetArtifactById(long id)
  {
    var filter = new CatalogArtifactFilter
    {
      Id = id
    };

    using var connection = CreateAndOpenConnection();
    // Returns null when no row has the id.
    return Query(filter, connection).FirstOrDefault();
  }
  
  public ResourceCatalogArtifact GetArtifactByArtifactPath(string artifactPath)
  {
    var filter = new CatalogArtifactFilter
    {
      ArtifactPath = artifactPath
    };
    
    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).FirstOrDefault();
  }

  /// <summary>
  /// Returns the artifacts created by the given user; "admin", in any casing, leaves CreatedBy
  /// unset, so artifacts from every creator are returned.
  /// </summary>
  public List<ResourceCatalogArtifact> GetAllArtifactsByOwner(string CreatedBy)
  {
    var filter = new CatalogArtifactFilter();
    if (CreatedBy.ToLower() != "admin")
    {
      filter.CreatedBy = CreatedBy;
    }

    using var connection = CreateAndOpenConnection();
    // The four excluded types are removed in memory after the query, not in SQL.
    return Query(filter, connection)
      .Where(x =>
        x.ArtifactType != CatalogArtifactType.TaskFlowWorkFlow &&
        x.ArtifactType != CatalogArtifactType.TaskFlowParameterSet &&
        x.ArtifactType != CatalogArtifactType.APIExternal &&
        x.ArtifactType != CatalogArtifactType.APIExternalException)
      .ToList();
  }

  public ResourceCatalogArtifact[] GetArtifactsByType(CatalogArtifactType artifactType)
  {
    var filter = new CatalogArtifactFilter
    {
      ArtifactType = artifactType
    };

    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).ToArray();
  }

  public ICollection<ResourceCatalogArtifact> GetArtifactsByDeploymentId(long deploymentId)
  {
    var filter = new CatalogArtifactFilter
    {
      DeploymentId = deploymentId
    };

    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).ToList();
  }
  
  public ICollection<ResourceCatalogArtifact> GetArtifactsUsingFilter(CatalogArtifactFilter filter)
  {
    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).ToList();
  }
  
  /// <summary>
  /// Returns the row count from Update; which row is updated depends on the Id already set on the
  /// artifact.
  /// </summary>
  public long UpdateArtifact(ResourceCatalogArtifact newUpdatedArtifact)
  {
    using var connection = CreateAndOpenConnection();
    var updatedRow = Update(newUpdatedArtifact, connection);
      
    _VectorDbSync.Sync();

    return updatedRow;
  }

  /// <summary>
  /// require old artifact to update artifact's createdBy and CreatedDtTm 
  /// </summary>
  public long UpdateArtifact(ResourceCatalogArtifact artifact, ResourceCatalogArtifact oldArtifact)
  {
    using var connection = CreateAndOpenConnection();
    // Copies the Id and the creation fields from the old row, so Update targets that row and keeps
    // who created it and when; the artifact passed in is changed.
    artifact.Id = oldArtifact.Id;
    artifact.CreatedBy = oldArtifact.CreatedBy;
    artifact.CreateDtTm = oldArtifact.CreateDtTm;
    var updatedRow = Update(artifact, connection);
    _VectorDbSync.Sync();

    return updatedRow;
  }

  /// <summary>
  /// Finds the artifact whose AlternateKey equals the endpoint path within the same deployment, and
  /// writes its active flag and the serialized endpoint.
  /// </summary>
  public void UpdateEndpoint(Endpoint endpoint)
  {
    var update = new SqlUpdate
    {
      Table = new SqlTable("ResourceCatalogArtifact")
    };

    update.AddSet("IsActive", endpoint.IsActive);
    update.AddSet("AdditionalInfo", endpoint.Serialize());

    update.Where = new SqlWhere();
    update.Where.AddBinaryExpression(new SqlColumn("AlternateKey"), endpoint.Path, SqlBinaryOperatorType.Equal);
    update.Where.AddBinaryExpression(new SqlColumn("DeploymentId"), endpoint.DeploymentId, SqlBinaryOperatorType.Equal);

    // This update runs on a repository write connection rather than the default read one.
    using var connection = CreateAndOpenConnection(HostConnectionUsage.Repository);
    RunSqlNonQuery(update, connection);
    
    _VectorDbSync.Sync();
  }

  public ResourceCatalogArtifact GetArtifactByAlternateKey(string alternateKey)
  {

    var filter = new CatalogArtifactFilter
    {
      AlternateKey = alternateKey
    };

    using var connection = CreateAndOpenConnection();
    return Query(filter, connection).FirstOrDefault();
  }

  /// <summary>
  /// Ownership here means the CreatedBy column matches userName exactly, including case; an unknown
  /// id returns false.
  /// </summary>
  public bool IsGivenUserIsOwner(string userName, long artifactID)
  {
    var filter = new CatalogArtifactFilter
    {
      Id = artifactID
    };

    using var connection = CreateAndOpenConnection();
    var artifactList = Query(filter, connection).FirstOrDefault();
    return artifactList != null && artifactList.CreatedBy == userName;
  }

  /// <summary>
  /// Runs on the caller's connection and optional transaction, and does not clear dependent rows.
  /// </summary>
  public void DeleteArtifactByDeploymentID(long id, IDbConnection connection,
    IDbTransaction transaction = null)
  {
    SqlBase GenerateDeleteQuery()
    {
      var deleteArtifactQuery = new SqlDelete("ResourceCatalogArtifact");
      var artifactIDColumn = new SqlColumn("DeploymentId");
      var artifactIDExpression = new SqlConstant(id);
      var artifactIDBinOp =
        new SqlBinaryOperator(artifactIDColumn, artifactIDExpression, SqlBinaryOperatorType.Equal);
      var where = new SqlWhere
      {
        Expression = artifactIDBinOp
      };
      deleteArtifactQuery.Where = where;
      return deleteArtifactQuery;
    }

    var finalQuery = DbInfo.GenerateSql(GenerateDeleteQuery());
    Provider.ExecuteNonQuery(finalQuery, connection, transaction);
    
    // Sync runs right after the statement, before the caller commits, so it may see the deletes
    // before they are final.
    _VectorDbSync.Sync();
  }  
}
