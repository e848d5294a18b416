/*
 * Serves the configuration UI of a transfer server by reading and writing repository records
 * through persisters: virtual data models, deployments, client and AS2 certificates, access
 * tokens, cluster settings, server profiles, users and roles. Most public methods wrap their work
 * in a Response and put any caught exception into ErrorInfo instead of throwing. Writes usually
 * open a connection from the host, save, and then raise server events, config-modified
 * notifications or item-change messages so the host and other listeners can react. The Pulse
 * override calls DetectConfigInfoChanges, which compares the host's cached server profile and
 * cluster settings against the repository. Static loaders near the end let the host read its
 * database info, connection properties, cluster settings and profile, and they fall back to
 * default objects after raising an error event.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Oql;

using System;
using System.IO;
using System.Linq;
using System.Data;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Utils;
using Selmerel.Localization;
namespace Selmerel.Transfer.Server;

/// <summary>
/// Combines the polling lifecycle of ServerComponentBase with the IServerComponentConfigUiSupport
/// operations. Host is the owning component host, and it is cast to TransferServer wherever
/// server-specific services such as Auth, EtagCache or deployment callbacks are needed.
/// </summary>
class ServerComponentConfigUiSupport : ServerComponentBase, IServerComponentConfigUiSupport
{
    /// <summary>
    /// Built once in the constructor from Host.DbInfo and shared by LoadClusterSettings,
    /// SaveClusterSettings and DetectConfigInfoChanges, so it stays bound to the DbInfo that was
    /// present at construction.
    /// </summary>
    private readonly ClusterSettingsPersister _clusterSettingsPersister;
    /// <summary>
    /// Built once in the constructor like the cluster settings persister and reused by the profile
    /// load, save, delete and change-detection paths.
    /// </summary>
    private readonly ServerProfilePersister _profilePersister;

    /// <summary>
    /// Read by ServerPropertiesFilePath. It takes effect only when it is non-empty and contains no
    /// invalid path characters; otherwise the default admin config path is used.
    /// </summary>
    public string AltConfigPath;
    /// <summary>
    /// Hard cast, so any member that goes through Server throws InvalidCastException when Host is
    /// not a TransferServer; the methods that catch exceptions turn that into ErrorInfo.
    /// </summary>
    private TransferServer Server => (TransferServer)Host;

    /// <summary>
    /// Builds a fresh generic persister on every call and loads the model by name.
    /// SaveVirtualDataModelInfo and DeleteVirtualDataModelInfo both use it to find an existing
    /// model.
    /// </summary>
    public Response<VirtualDataModelInfo> LoadVirtualDataModelInfo(string name)
    {
        var persister = CreateVirtualModelPersister();
        return persister.Load(name);
    }

    /// <summary>
    /// A model with Id 0 is treated as new: its name must not already exist, and its creator,
    /// creation time and initial user list are filled in. An existing model first has its cached
    /// copy dropped from Server.Auth. Both cases then set UpdatedBy, save on a Repository
    /// connection and raise an Info event. Any exception, including the duplicate-name one, ends up
    /// in ErrorInfo, and Result then stays 0.
    /// </summary>
    public Response<long> SaveVirtualDataModelInfo(VirtualDataModelInfo model, UserInfo userInfo)
    {
        var response = new Response<long>();
        // The local function captures response and model and is only called with model. Result is
        // read from model.Id after the save, so for a new model it holds whatever Id the persister
        // left on that object.
        void SaveDeploymentsToDb(VirtualDataModelInfo deployment)
        {
            var persister = new VirtualDataModelInfoPersister(Host);
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Repository);
            persister.SaveVirtualDataModelInfo(deployment, connection);
            response.Result = model.Id;
        }

        try
        {
            if (model.Id == 0)
            {
               
                    // A name lookup that returns a model with Id above 0 means the name is taken.
                    // The exception thrown here is caught below and becomes a localized ErrorInfo,
                    // so nothing is saved.
                    var loaded = LoadVirtualDataModelInfo(model.Name);
                    var loadedEmd = loaded?.Result;
                    if (loadedEmd != null && loadedEmd.Id > 0)
                        throw new Exception(string.Format(Localizable.Messages.ModelWithNameP0AlreadyExists.Text, model.Name));

                    model.CreatedBy = userInfo.FullUserName;
                    model.CreateDtTm = DateTime.Now;
                    // The only allowed user of a new model is its creator. This matters because
                    // LoadVirtualDataModelInfos shows non-super users only the models whose user
                    // list contains their name.
                    model.SetUsers(new[] { userInfo.UserName });

            }
            else
            {
                // Only updates reach this branch. Removing the auth cache entry before the save
                // means later reads do not keep the old cached model.
                Server.Auth.RemoveVdmCache(model);
            }

            model.UpdatedBy = userInfo.FullUserName;
            SaveDeploymentsToDb(model);

            var evt = new ServerEvent
            {
                Component = ComponentType.ToString(),
                Severity = ServerEventSeverity.Info,
                Message = string.Format(Localizable.Messages.DatamodelP0WasSavedByUserP1.Text, model.Name, userInfo.FullUserName)
            };
            // The same event goes both to the host and to the global event manager, so each set of
            // listeners sees the save.
            Host.RaiseServerEvent(evt);
            JaldaLinContext.EventManager.RaiseEvent(evt);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    public Response<EntityCacheInfoDetailed> GetEntityCacheInfoDetailed(string databaseName, string entityName)
    {
        var response = new Response<EntityCacheInfoDetailed>();
        try
        {
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<VirtualDbInfo> GetVirtualDatabaseInfo(string databaseName)
    {
        var response = new Response<VirtualDbInfo>();
        try
        {
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<EntityCacheInfo[]> GetEntityCacheInfos(string databaseName)
    {
        var response = new Response<EntityCacheInfo[]>();
        try
        {
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<VirtualDataModelInfo[]> LoadVirtualDataModelInfos(UserInfo userInfo)
    {
        // The as-cast yields null when Server.Auth is not an IAuthPersister. That null takes the
        // same all-models branch below as a missing user record.
        var user = (Server.Auth as IAuthPersister)?.GetUser(userInfo.UserName);

        var persister = CreateVirtualModelPersister();

        // A missing user record or a super user sees all models. Other users only see models whose
        // allowed users include their user name.
        if (user == null || user.IsSuperUser(Host))
            return persister.Load();

        // The LIKE filter narrows rows in the database by substring, with single quotes doubled so
        // a quote in the name stays inside the literal. A substring match is too wide: the name
        // "dev" also matches a model allowed for "devops".
        var filter = new PersistableFilterBase
        {
            WhereClause = @"""AllowUsers"" LIKE '%" + userInfo.UserName?.Replace("'", "''") + @"%'",
        };

        var response = persister.Load(filter);
        // This in-memory pass keeps only models whose user list contains the exact user name,
        // which removes the extra substring matches from the query. A null Result stays null.
        response.Result = response.Result?.Where(model => model.GetUsers().Contains(userInfo.UserName)).ToArray();
        return response;
    }

    /// <summary>
    /// Drops the auth cache entry for the model when it can still be loaded, then deletes by name
    /// through the persister even if the load found nothing, so the persister's Response decides
    /// the outcome.
    /// </summary>
    public Response DeleteVirtualDataModelInfo(string modelName, UserInfo user)
    {
        var model = LoadVirtualDataModelInfo(modelName)?.Result;
        if (model != null)
            Server.Auth.RemoveVdmCache(model);

        var persister = CreateVirtualModelPersister();
        return persister.Delete(modelName, user);
    }


    /// <summary>
    /// Each caller gets a new persister bound to Host. No instance is kept between calls.
    /// </summary>
    private ServerConfigUISupportPersister<VirtualDataModelInfo, VirtualDataModelInfoPersister> CreateVirtualModelPersister()
    {
        return new ServerConfigUISupportPersister<VirtualDataModelInfo, VirtualDataModelInfoPersister>(Host, true);
    }

    protected override bool IsDisabledForCloud => true;

    /// <summary>
    /// Holds the time of the last error reported by DetectConfigInfoChanges. It starts at MinValue
    /// so the first failure is always reported; after that, reports are spaced at least five
    /// minutes apart.
    /// </summary>
    private DateTime _errorRaised = DateTime.MinValue;

    /// <summary>
    /// Both persisters are bound to the repository DbInfo known at construction. PulseCount is
    /// handed to the base class, which drives Pulse.
    /// </summary>
    public ServerComponentConfigUiSupport(IServerComponentHost host)
        : base(host)
    {
        _clusterSettingsPersister = new ClusterSettingsPersister(Host.DbInfo);
        _profilePersister = new ServerProfilePersister(Host.DbInfo);

        PulseCount = 5;
    }

    /// <summary>
    /// Returns the earlier of the two last-update dates. For example, a server profile updated at
    /// 10:05 and cluster settings updated at 10:00 give 10:00. When the dates are equal, the
    /// cluster settings value is returned, which is the same instant.
    /// </summary>
    protected override DateTime TableLastModified
    {
        get
        {
            if (Host.LastUpdateDates.ServerProfile >= Host.LastUpdateDates.ClusterSettings)
                return Host.LastUpdateDates.ClusterSettings;

            return Host.LastUpdateDates.ServerProfile;
        }
    }

    /// <summary>
    /// TimeSpan(days, hours, minutes, seconds), so this threshold is 30 seconds.
    /// </summary>
    protected override TimeSpan MustPollThreshold => new TimeSpan(0, 0, 0, 30);
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ConfigUiSupport;

    /// <summary>
    /// Passes the batch to the global event writer. Any exception is swallowed and reported only as
    /// false, so callers get no error details.
    /// </summary>
    public bool WriteEventToServer(List<BaseEvent> events)
    {
        try
        {
            IEventWriter eventWriter = JaldaLinContext.EventManager.EventWriter;
            eventWriter.Write(events);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #region Session eventing and tracing

    /// <summary>
    /// Inserts the session and loads it back to obtain its generated Id. On failure Result stays 0
    /// and ErrorInfo holds the exception.
    /// </summary>
    public Response<long> CreateNewTraceSession(TraceSession traceSession)
    {
        var response = new Response<long>();
        try
        {
            var persister = new TraceSessionPersister(Host);
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result = persister.InsertAndLoad(traceSession, conn).Id;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Writes straight to the host's job trace writer. The private AddTrace helper used by
    /// deployment saves goes through Host.Admin.WriteTrace instead.
    /// </summary>
    public Response WriteTrace(TraceItem traceItem)
    {
        var response = new Response();
        try
        {
            Host.JobTraceWriter.Write(traceItem);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    #endregion

    #region Server Settings

    #region Etag cache

    /// <summary>
    /// Flushes every entry of the server's ETag cache. A failed cast or flush is reported through
    /// ErrorInfo.
    /// </summary>
    public Response ClearEtagsCache()
    {
        var response = new Response();
        try
        {
            var server = (TransferServer)Host;
            server.EtagCache.Flush();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    #endregion

    #region SSL certificate

    /// <summary>
    /// Generation and storage run outside any try block, so their exceptions reach the caller. Only
    /// the database step that follows reports failure through the Response.
    /// </summary>
    public Response<bool> GenerateNewCertificate(CertificateDetails certificateDetails)
    {
        var certGenerator = new CertificateGenerator(Host, certificateDetails);
        var cert = certGenerator.GenerateNewCertificate();
        certGenerator.StoreCertificate(cert);

        return SaveCertificateToDataBase(cert, certGenerator);
    }

    /// <summary>
    /// Result starts true and turns false only when the save reports ErrorInfo, which is then
    /// copied into this Response.
    /// </summary>
    private Response<bool> SaveCertificateToDataBase(X509Certificate2 certificate, CertificateGenerator generator)
    {
        var response = new Response<bool> { Result = true };
        // The client certificate record points at the file location that
        // CertificateGenerator.GetPath derives from the host and the certificate's FriendlyName.
        var clientCertificate = generator.MakeClientCertificate(certificate, CertificateGenerator.GetPath(Host, certificate.FriendlyName));

        var certificateResult = MakeCallToSaveCertificate(clientCertificate);

        if (certificateResult.ErrorInfo != null)
        {
            response.Result = false;
            response.ErrorInfo = certificateResult.ErrorInfo;
            return response;
        }
        
        return response;
    }

    /// <summary>
    /// Adds the certificate to Host.ClientCertificates, keyed by Domain, only after the database
    /// save returns no error. A failed save leaves the in-memory set unchanged.
    /// </summary>
    private Response MakeCallToSaveCertificate(ClientCertificate clientCertificate)
    {
        // Resolves to the public single-argument SaveClientCertificate, which runs the
        // duplicate-domain check and the save inside a try block.
        var res = SaveClientCertificate(clientCertificate);

        if (res.ErrorInfo != null)
        {
            return res;
        }

        Host.ClientCertificates.Add(clientCertificate.Domain, clientCertificate);

        return res;
    }

    /// <summary>
    /// Runs on the base class's schedule. It does nothing until a host is attached and otherwise
    /// checks the repository for changed or deleted configuration.
    /// </summary>
    protected override void Pulse()
    {
        if (Host == null)
        {
            return;
        }

        DetectConfigInfoChanges();
    }

    /// <summary>
    /// For the Deployment table, Add and Delete are also forwarded to the server's project catalog
    /// auto-adder; other change types skip it. Every call, for any table, publishes a
    /// PersistableItemChangeMessage on the bus with Host.Name as the tenant name.
    /// </summary>
    private void RaiseItemChanged(string tableName, long id, PersistableItemChangeType changeType)
    {
        if (tableName == PersistableTableBaseExtensionMethods.GetTableName<Deployment>())
        {
            if(changeType == PersistableItemChangeType.Add)
                Server.ProjectCatalogAutoAdderAsync.DeploymentAdded(id);
            if(changeType == PersistableItemChangeType.Delete)
                Server.ProjectCatalogAutoAdderAsync.DeploymentDeleted(id);
        }
        JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
        {
            Id = id,
            TenantName = Host.Name,
            TableName = tableName,
            ChangeType = changeType
        });
    }

    #endregion

    #region Access Token Management
    /// <summary>
    /// Has no try block, so connection or query failures reach the caller instead of ErrorInfo. The
    /// filter returns the tokens of the given user id.
    /// </summary>
    public Response<AccessToken[]> GetAccessTokens(string userId)
    {
        var response = new Response<AccessToken[]>();
        var persister = new AccessTokenPersister(Host);
        using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
        var accessTokenFilter = new AccessTokenFilter()
        {
            UserId = userId
        };
        var tokens = persister.Query(accessTokenFilter, connection).ToArray();
        response.Result = tokens;
        return response;
    }

    /// <summary>
    /// Returns the id that the persister reports for the saved token. Exceptions propagate as in
    /// GetAccessTokens.
    /// </summary>
    public Response<long> SaveAccessToken(AccessToken accessToken)
    {
        var response = new Response<long>();
        var persister = new AccessTokenPersister(Host);
        using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
        var accessTokenId = persister.SaveAccessToken(accessToken, connection);
        response.Result = accessTokenId;
        return response;
    }

    /// <summary>
    /// Looks the token up by id before deleting it, so an unknown id produces the localized
    /// AccessTokenNotFound error in ErrorInfo instead of a silent success.
    /// </summary>
    public Response DeleteAccessToken(long id)
    {
        var response = new Response();
        var persister = new AccessTokenPersister(Host);
        try
        {
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            var accessTokenFilter = new AccessTokenFilter()
            {
                Id = id
            };
            var accessToken = persister.Query(accessTokenFilter, connection).FirstOrDefault();
            if (accessToken == null)
            {
                throw new Exception(Localizable.Messages.AccessTokenNotFound.Text);
            }

            persister.Delete(accessToken, connection);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    #endregion

    #region Partners & Certificates Management
    /// <summary>
    /// A null as2 saves a plain client certificate; otherwise the certificate is saved as an AS2
    /// partner. Duplicate checks throw, and the catch here turns those exceptions into ErrorInfo.
    /// </summary>
    private Response SaveCertificate(ClientCertificate clientCertificate, AS2 as2 = null)
    {
        var response = new Response();
        try
        {
            SaveCertificateHandler(clientCertificate, as2);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The check, the save and, for partners, the AS2 link all run on one Security connection. The
    /// domain duplicate check runs first for both kinds.
    /// </summary>
    private void SaveCertificateHandler(ClientCertificate clientCertificate, AS2 as2)
    {
        using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
        var persister = new ClientCertificatePersister(Host.DbInfo);
        CheckDuplicateCertificate(clientCertificate.Domain, persister, connection);

        if (as2 != null)
        {
            SaveAs2Certificate(clientCertificate, as2, persister, connection);
            return;
        }

        SaveClientCertificate(clientCertificate, persister, connection);
    }


    /// <summary>
    /// Rejects any certificate whose domain already has a row, which keeps Domain unique.
    /// RemoveCertificate and Host.ClientCertificates both rely on the domain as the key.
    /// </summary>
    private void CheckDuplicateCertificate(string domain, ClientCertificatePersister persister, IDbConnection connection)
    {
        var certificateFilter = new ClientCertificateFilter
        {
            Domain = domain
        };
        var alreadyPresentCertificate = persister.Query(certificateFilter, connection).FirstOrDefault();
        if (alreadyPresentCertificate != null)
        {
            throw new Exception(Localizable.Strings.ClientCertificateAlreadyPresent);
        }
    }

    /// <summary>
    /// Checks the AS2 ID first, then saves the client certificate with SaveScalar to get its new
    /// row id. That id links the AS2Certificate row, which records the partner URL.
    /// </summary>
    private void SaveAs2Certificate(ClientCertificate clientCertificate, AS2 as2, ClientCertificatePersister persister, IDbConnection connection)
    {
        var as2Persister = new AS2CertificatePersister(Host.DbInfo);
        CheckDuplicateAs2Certificate(as2.ID, as2Persister, connection);
        var clientCertificateId = persister.SaveScalar(clientCertificate, connection);
        var as2Certificate = new AS2Certificate
        {
            AS2ID = as2.ID,
            PartnerURL = as2.URL,
            ClientCertificateId = clientCertificateId.Value
        };
        as2Persister.Save(as2Certificate, connection);
    }

    /// <summary>
    /// A second row for the same AS2 ID is refused with the same localized message that the
    /// client-certificate duplicate check uses.
    /// </summary>
    private void CheckDuplicateAs2Certificate(string as2Id, AS2CertificatePersister as2Persister, IDbConnection connection)
    {
        var as2CertificateFilter = new AS2CertificateFilter
        {
            AS2ID = as2Id
        };
        var alreadyPresentAs2Certificate = as2Persister.Query(as2CertificateFilter, connection).FirstOrDefault();
        if (alreadyPresentAs2Certificate != null)
        {
            throw new Exception(Localizable.Strings.ClientCertificateAlreadyPresent);
        }
    }

    private void SaveClientCertificate(ClientCertificate clientCertificate, ClientCertificatePersister persister, IDbConnection connection)
    {
        persister.Save(clientCertificate, connection);
    }

    /// <summary>
    /// Entry point for plain client certificates. MakeCallToSaveCertificate also calls it during
    /// certificate generation.
    /// </summary>
    public Response SaveClientCertificate(ClientCertificate clientCertificate)
    {
        return SaveCertificate(clientCertificate);
    }

    /// <summary>
    /// Entry point for partner certificates. Both the domain and the AS2 ID must be new.
    /// </summary>
    public Response SavePartnerCertificate(ClientCertificate clientCertificate, AS2 as2)
    {
        return SaveCertificate(clientCertificate, as2);
    }

    /// <summary>
    /// When the repository DbInfo is not set, the response carries an error built from
    /// DbInfo.ToString() and Result stays null. Otherwise every client certificate row is returned,
    /// because the null expression applies no filter.
    /// </summary>
    public Response<ClientCertificateList> GetCertificates()
    {
        var response = new Response<ClientCertificateList>();
        try
        {
            if (Host.DbInfo.IsNotSet)
            {
                response.ErrorInfo = new ErrorInfo(Host.DbInfo.ToString());
                return response;
            }

            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result             = new ClientCertificateList();
            var certificatePersister    = new ClientCertificatePersister(Host.DbInfo);
            response.Result.AddRange(certificatePersister.Query((SqlExpression)null, connection));
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Returns every AS2 link row. Unlike GetCertificates, it does not check DbInfo.IsNotSet first;
    /// connection errors are caught below.
    /// </summary>
    public Response<AS2CertificateList> GetAS2Certificates()
    {
        var response = new Response<AS2CertificateList>();
        try
        {
            using var connection        = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result             = new AS2CertificateList();
            var as2CertificatePersister = new AS2CertificatePersister(Host.DbInfo);
            response.Result.AddRange(as2CertificatePersister.Query((SqlExpression)null, connection));
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Removes the AS2 link first when the DTO carries one, then the client certificate row, its
    /// in-memory entry and its key files. Each Remove throws when its row is absent, which stops
    /// the remaining steps and reports the error through ErrorInfo.
    /// </summary>
    public Response RemoveCertificate(CertificateDTO certificateDto)
    {
        var response = new Response();
        try
        {
            var clientCertificate   = certificateDto.ClientCertificate;
            var as2Certificate      = certificateDto.AS2Certificate;
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            if (as2Certificate != null)
            {
                var as2CertificatePersister = new AS2CertificatePersister(Host.DbInfo);
                Remove(as2CertificatePersister, new AS2CertificateFilter{AS2ID = as2Certificate.AS2ID});
            }

            var certificatePersister        = new ClientCertificatePersister(Host.DbInfo);
            // The stored row is read before it is deleted because its certificate and key file
            // paths are needed afterwards for file cleanup.
            var storedCertificate           = certificatePersister.Query(new ClientCertificateFilter{Domain = clientCertificate.Domain}, conn).FirstOrDefault();
            Remove(certificatePersister, new ClientCertificateFilter{Domain = clientCertificate.Domain});
            Host.ClientCertificates.Remove(clientCertificate.Domain);
            // RemoveFiles ignores null, blank and missing paths, so a record without files is
            // removed without error.
            RemoveFiles(storedCertificate?.CertificateFilePath);
            RemoveFiles(storedCertificate?.CertificateKeyFilePath);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    
    /// <summary>
    /// Opens its own Security connection and deletes only the first row that matches the filter. No
    /// match throws ClientCertificateNotPresent, whether the persister handles AS2 links or client
    /// certificates.
    /// </summary>
    private void Remove<T>(DbPersisterWithParams<T> persister, PersistableFilterBase filter) where T : class
    {
        using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
        var partner = persister.Query(filter, conn).FirstOrDefault();
        if (partner == null)
        {
            throw new Exception(Localizable.Strings.ClientCertificateNotPresent);
        }
        persister.Delete(partner, conn);
    }

    #endregion

    /// <summary>
    /// GetCountOfTablesInDb returns how many tables exist in a given database
    /// </summary>
    /// <param name="dbInfo"></param>
    /// <returns></returns>
    public Response<int> GetCountOfTablesInDb(DatabaseInfo dbInfo)
    {
        var response = new Response<int>();
        try
        {
            // The provider and the count both come from the dbInfo that is passed in, so the count
            // describes that database and not the host's repository.
            response.Result = dbInfo.GetProvider().GetDbTableCount(dbInfo);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    #region DeploymentManagement

    /// <summary>
    /// A repository connection error is returned before any query runs. The name goes into a quoted
    /// literal with single quotes doubled, and the first matching row or null becomes Result.
    /// </summary>
    public Response<Deployment> LoadDeployment(string name)
    {
        var response = new Response<Deployment>();

        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }

        try
        {
            var deploymentPersister = new DeploymentPersister(Host);
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            PersistableFilterBase filter        = new();
            filter.WhereClause                  = filter.WhereClause = @"""Name"" = '" + name?.Replace("'", "''") + "'";

            response.Result                     = deploymentPersister.Query(filter, connection).FirstOrDefault();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Same pattern as LoadDeployment by name, but it matches the Prefix column and returns the
    /// first match or null.
    /// </summary>
    public Response<Deployment> LoadDeploymentByPrefix(string prefix)
    {
        var response = new Response<Deployment>();
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }
        try
        {
            var deploymentPersister = new DeploymentPersister(Host);
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            var filter = new PersistableFilterBase
            {
                WhereClause = @"""Prefix"" = '" + prefix?.Replace("'", "''") + "'"
            };

            response.Result = deploymentPersister.Query(filter, connection).FirstOrDefault();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Runs with the static DeploymentsUpdating flag raised and clears it in finally. The
    /// deployment is classified as new or existing, prerequisites run, the row is saved, and on
    /// success the server is notified, a trace is written and the status becomes Running. On
    /// failure a new deployment is deleted again, and the error is traced and stored as the status.
    /// An Add item change is raised afterwards on both paths.
    /// </summary>
    public Response<long> SaveDeployment(Deployment newDeployment, UserInfo userInfo)
    {
        // Stays false when an exception occurs before the classification below. For example, a
        // failed connection counts as a new deployment, so the catch block calls DeleteDeployment.
        bool deploymentIsNotNew         = false;
        // Holds the same object as newDeployment, so the Id and UpdateDtTm written through it also
        // change newDeployment.
        var operativeDeployment         = newDeployment;
        var response                    = new Response<long>();

        void PostSaveWork()
        {
            Server.OnDeploymentSaved(operativeDeployment);
            AddTrace(new TraceItem(Localizable.Messages.Deployment2HasBeenSuccessfullyCreated.Text, TraceSeverity.Info) { TraceSessionId = newDeployment.TraceSessionId, ServerName = ServerNameResolver.MachineNameWithPort });
            UpdateDeploymentStatus(operativeDeployment.Name, DeploymentStatus.Running);
        }

        void HandleException(Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);

            var message = string.Format(Localizable.Messages.ErrorInDeployment2.Text, operativeDeployment.Name); 
            AddTrace(new TraceItem(message, TraceSeverity.Error) { TraceSessionId = newDeployment.TraceSessionId, ErrorInfo = response.ErrorInfo });
            UpdateDeploymentStatus(operativeDeployment.Name, DeploymentStatus.Error, response.ErrorInfo);
        }

        try
        {
            var deploymentPersister     = new DeploymentPersister(Host);
            // A static flag, so it is visible to every DeploymentPersister user for as long as
            // this save runs. The finally block clears it on every path.
            DeploymentPersister.DeploymentsUpdating = true;
            using var connection        = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            newDeployment.UpdatedBy     = userInfo.UserName;
            // Cloud deployments record the host name; otherwise the machine name with port from
            // ServerNameResolver is recorded.
            newDeployment.ServerName    = JaldaLinContext.IsCloudDeployment ? Host.Name : ServerNameResolver.ServerNameWithPort;

            var updateDetails = IsUpdatingDeployment(newDeployment, deploymentPersister, connection);
            
            deploymentIsNotNew = updateDetails.Item1;
            var existingDeploymentFromDb = updateDetails.Item2;

            if (deploymentIsNotNew)
            {
                // Copying the stored Id makes the save update the existing row. For example, an
                // incoming deployment with Id 0 and the name of a stored deployment with Id 42 is
                // saved as Id 42.
                operativeDeployment.Id = existingDeploymentFromDb.Id;
                operativeDeployment.UpdateDtTm = DateTime.Now;
                
            }

            // Runs before the save so that cleanup works on the stored record's archive paths
            // while they still describe the old version.
            HandleDeploymentUpdatePrereqs(newDeployment, existingDeploymentFromDb, deploymentIsNotNew, userInfo);
            deploymentPersister.SaveDeployment(operativeDeployment, connection);

            PostSaveWork();
        }
        catch (Exception ex)
        {
            // Only deployments that did not already exist are removed on failure. A failed update
            // keeps the stored row.
            if (!deploymentIsNotNew)
            {
                DeleteDeployment(newDeployment);
            }

            HandleException(ex);
        }
        finally
        {
            DeploymentPersister.DeploymentsUpdating = false;
        }
        // Runs after both the success and the failure path, with whatever Id operativeDeployment
        // holds at that point.
        RaiseItemChanged(PersistableTableBaseExtensionMethods.GetTableName<Deployment>(), operativeDeployment.Id, PersistableItemChangeType.Add);
        return response;
    }

    /// <summary>
    /// A new deployment only gets CreatedBy. For an update whose archive differs from the stored
    /// one, the old endpoints and files are removed. When the archive is the same, only the cached
    /// archive for the stored path is evicted.
    /// </summary>
    private void HandleDeploymentUpdatePrereqs(Deployment newDeployment, Deployment existingDeploymentFromDb, bool isUpdating, UserInfo userInfo)
    {
        if (!isUpdating)
        {
            //If it's not updating, the deployment has to be new
            newDeployment.CreatedBy = userInfo.UserName;
            return;
        }

        if (!Selmerel.Core.DeploymentExtensionMethod.ArchiveIsSame(newDeployment, existingDeploymentFromDb))
        {
            RemoveDeploymentRelatedItems(existingDeploymentFromDb);
            return;
        }

        Host.ArchiveCache.RemoveArchive(existingDeploymentFromDb.ClusterArchiveFilePath, false);
    }

    private void RemoveDeploymentRelatedItems(Deployment existingDeploymentFromDb)
    {
        Server.RemoveDeletedEndpoints(existingDeploymentFromDb);
        RemoveAssociatedFiles(existingDeploymentFromDb);
    }

    /// <summary>
    /// A non-zero Id is looked up by Id alone, and a miss returns (false, null) without trying the
    /// name. With Id 0, a non-blank name is looked up instead. Anything else counts as new.
    /// </summary>
    private (bool, Deployment) IsUpdatingDeployment(Deployment deployment, DeploymentPersister persister, IDbConnection connection)
    {
        if (deployment.Id != 0)
        {
            var updateFilter = new DeploymentFilter
            {
                Id = deployment.Id
            };
            
            var deploymentFromDb = persister.Query(updateFilter, connection).FirstOrDefault();

            return (deploymentFromDb != null, deploymentFromDb);
        }

        if (!string.IsNullOrWhiteSpace(deployment.Name))
        {
            var byNameFilter = new DeploymentFilter
            {
                Name = deployment.Name
            };

            var deploymentFromDb = persister.Query(byNameFilter, connection).FirstOrDefault();
            if (deploymentFromDb != null)
            {
                return (true, deploymentFromDb);
            }
        }

        return (false, null);
    }

    /// <summary>
    /// The Delete item change is raised before the database work, so it is published even when the
    /// delete then fails. Endpoints are removed before the DELETE runs, then files are cleaned up
    /// and the server is notified, followed by an Info event.
    /// </summary>
    public Response DeleteDeployment(Deployment deployment)
    {
        RaiseItemChanged(PersistableTableBaseExtensionMethods.GetTableName<Deployment>(), deployment.Id, PersistableItemChangeType.Delete);
        var response = new Response();
        try
        {
            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            var provider = Host.DbInfo.GetProvider();
            // The inner braces only group the steps that use the command. The command and the
            // connection are disposed when the method returns.
            using var deleteCommand = provider.CreateCommand(GetDeleteCommandText(deployment.Id), connection);
            {
                Server.RemoveDeletedEndpoints(deployment);
                provider.ExecuteNonQuery(deleteCommand);
                RemoveAssociatedFiles(deployment);
 
                Server.OnDeploymentDeleted(deployment);
            }

            var evt = new ServerEvent
            {
                Severity = ServerEventSeverity.Info,
                Message = string.Format(
                    Localizable.Messages.DeploymentP0WasDeletedByUserP1.Text, 
                    deployment.Id, 
                    "")
            };

            
            Host.RaiseServerEvent(evt);
            JaldaLinContext.EventManager.RaiseEvent(evt);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The generator is disposed when the method returns. Failures from generation are reported
    /// through ErrorInfo.
    /// </summary>
    public Response<string> GenerateSwaggerDefinition(long deploymentId)
    {
        Response<string> response = new Response<string>();
        try
        {
            using var generator = new EndpointSwaggerGenerator(Host);
            response.Result = generator.Generate(deploymentId);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    
    /// <summary>
    /// Same pattern as GenerateSwaggerDefinition, using the generator variant that takes an id
    /// together with a resource name.
    /// </summary>
    public Response<string> GenerateSwaggerDefinitionForAPIProduct(long id, string resource)
    {
        Response<string> response = new Response<string>();
        try
        {
            using var generator = new EndpointSwaggerGeneratorForDevPortal(Host);
            response.Result = generator.Generate(id, resource);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    #region sync (for UI)

    /// <summary>
    /// Returns every deployment row, because the null expression applies no filter.
    /// </summary>
    public Response<Deployment[]> LoadDeployments()
    {
        var response              = new Response<Deployment[]>();
        try
        {
            var persister           = new DeploymentPersister(Host);
            using var connection    = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result         = persister.Query((SqlExpression)null, connection).ToArray();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Works only on deployments whose CanRemove is true. The server is told about each deletion
    /// before the rows are deleted in one batch command. Files, item-change messages and an Info
    /// event naming the current user context follow.
    /// </summary>
    public Response RemoveAllDeployments()
    {
        var response = new Response();
        try
        {
            // If LoadDeployments fails, its Result is null and its ErrorInfo is dropped here, so
            // the method goes on with an empty array.
            var deployments = LoadDeployments()?.Result?.Where(x=>x.CanRemove())?.ToArray() ?? Array.Empty<Deployment>();
            
            deployments.ForEach(dep => Server.OnDeploymentDeleted(dep));

            using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            var provider = Host.DbInfo.GetProvider();
            var commandText = RemoveAllDeploymentsCommand(deployments);
            // With nothing removable the command text is empty, and the method returns success
            // before any delete, file cleanup or event.
            if (string.IsNullOrWhiteSpace(commandText)) return response;
            using var command = provider.CreateCommand(commandText, connection);
            provider.ExecuteNonQuery(command);
            deployments.ForEach(RemoveAssociatedFiles);
            deployments.ForEach(dep => PublishMessage(dep.Id));
            
            var evt = new ServerEvent
            {
                Severity = ServerEventSeverity.Info,
                Message = string.Format(Localizable.Messages.AllDeploymentsRemovedByUser.Text, JaldaLinContext.UserContext.Name)
            };

            Host.RaiseServerEvent(evt);
            JaldaLinContext.EventManager.RaiseEvent(evt);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    
    private void PublishMessage(long depId)
    {
        RaiseItemChanged(PersistableTableBaseExtensionMethods.GetTableName<Deployment>(), depId, PersistableItemChangeType.Delete);
    }

    /// <summary>
    /// Private overload that looks a deployment up by Id. It returns null when none matches and
    /// lets exceptions reach the caller.
    /// </summary>
    private Deployment LoadDeployment(long deploymentId)
    {
        var persister = new DeploymentPersister(Host);

        using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
        var deploymentFilter = new DeploymentFilter
        {
            Id = deploymentId
        };

        return persister.Query(deploymentFilter, connection).FirstOrDefault();
    }

    #endregion

    #region async (for WAPI)
    /// <summary>
    /// Wraps GetNonApiDeployments and stores the persister's sequence in Result as is.
    /// </summary>
    public Response<IEnumerable<Deployment>> LoadNonAPIDeploymentsAsync()
    {
        var response = new Response<IEnumerable<Deployment>>();
        try
        {
            var result = GetNonApiDeployments();
            response.Result = result;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }
    private IEnumerable<Deployment> GetNonApiDeployments()
    {
        var persister = new DeploymentPersister(Host);
        return persister.GetNonApiDeployment();
    }
    #endregion

    /// <summary>
    /// Builds the UPDATE text and runs it through the provider directly against Host.DbInfo. The
    /// WHERE clause matches by Name, so every row with that name gets the status.
    /// </summary>
    private void UpdateDeploymentStatus(string name, DeploymentStatus status, ErrorInfo errorInfo = null)
    {
        
        var query = BuildUpdateStatusQuery(name, status, errorInfo);
        Host.DbInfo.GetProvider().ExecuteNonQuery(query, Host.DbInfo);
    }

    /// <summary>
    /// The ErrorInfo column is set only when an error is passed in. A later Running update
    /// therefore leaves any earlier stored error XML in place.
    /// </summary>
    private string BuildUpdateStatusQuery(string name, DeploymentStatus status, ErrorInfo errorInfo = null)
    {
        var updateQuery = new SqlUpdate("Deployment");
        updateQuery.AddSet("Status", status);
        updateQuery.Where.AddBinaryExpression("Name", name);

        if (errorInfo != null)
        {
            updateQuery.AddSet("ErrorInfo", errorInfo.GetXml());
        }

        var sql = Host.DbInfo
                    .CreateSqlCodeGenerator(updateQuery)
                    .GenerateSql();
       
        return sql;
    }

    /// <summary>
    /// Deployment saves trace through the host's admin component, tagged with the deployment's
    /// trace session id.
    /// </summary>
    private void AddTrace(TraceItem item)
    {
        Host.Admin.WriteTrace(item);
    }

    /// <summary>
    /// Nothing is removed when the deployment has no archive path or CanRemove is false. Otherwise
    /// the cached archive is evicted before the archive and config files are deleted.
    /// </summary>
    private void RemoveAssociatedFiles(Deployment deployment)
    {
        if (string.IsNullOrWhiteSpace(deployment.ClusterArchiveFilePath) || !deployment.CanRemove()) return;

        Host.ArchiveCache.RemoveArchive(deployment.ClusterArchiveFilePath, false);
        FilePath.DeleteFileIfExists(deployment.ClusterArchiveFilePath);
        FilePath.DeleteFileIfExists(deployment.ClusterConfigFilePath);
    }

    /// <summary>
    /// Produces one DELETE by Id followed by a line holding only ";", so several of these texts can
    /// be joined into one batch. For example, ids 3 and 5 give two DELETE statements, each
    /// terminated.
    /// </summary>
    private string GetDeleteCommandText(long id)
    {
        var commandText = new StringBuilder();

        var removeEntries = new SqlDelete("Deployment");
        removeEntries.Where.AddBinaryExpression("Id", id);

        commandText.AppendLine(Host.DbInfo.CreateSqlCodeGenerator(removeEntries).GenerateSql());
        commandText.AppendLine(";");

        return commandText.ToString();
    }

    /// <summary>
    /// True only when the persister returns a dashboard for the deployment; the out value is that
    /// dashboard or null.
    /// </summary>
    public bool TryGetDashboardInfo(Deployment deployment, out DashboardDisplay dashboard)
    {
        dashboard = new DeploymentPersister(Host).LoadDashboard(deployment);
        return dashboard != null;
    }

    /// <summary>
    /// Concatenates one terminated DELETE per deployment. An empty input gives an empty string,
    /// which RemoveAllDeployments treats as nothing to do.
    /// </summary>
    private string RemoveAllDeploymentsCommand(IEnumerable<Deployment> deploymentsToRemove)
    {
        var removeAllQuery = new StringBuilder();

        deploymentsToRemove.ForEach(deployment =>
        {
            var query = GetDeleteCommandText(deployment.Id);
            removeAllQuery.AppendLine(query);
        });

        return removeAllQuery.ToString();
    }

    /// <summary>
    /// Ignores null, blank and non-existent paths, so callers can pass optional file paths.
    /// </summary>
    private void RemoveFiles(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            return;
        }

        if (FilePath.FileExists(path))
        {
            FilePath.DeleteFile(path);
        }
    }


    public Response<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(string deployment)
    {
        var response = new Response<IEnumerable<Endpoint>>();

        try
        {
            var provider = Host.DbInfo.GetProvider();

            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<Endpoint> GetEndpoint(EndpointsLoadDetails endpoint)
    {
        var response = new Response<Endpoint>();

        try
        {
            var provider = Host.DbInfo.GetProvider();

            // Only non-internal deployments are searched by name. A miss throws the localized
            // DeploymentNotFound message, which is caught into ErrorInfo below.
            var deployment = new DeploymentPersister(Host).LoadDeployments(new DeploymentFilter { Name = endpoint.DeploymentName, IsInternal = false }).FirstOrDefault();

            if (deployment is null)
            {
                throw new Exception(Localizable.Messages.DeploymentNotFound.Text);
            }

            var query = new Endpoint
            {
                DeploymentId = deployment.Id,
                DeploymentName = deployment.Name,
                FlowPath = endpoint.FlowPath,
                RestMethod = endpoint.Method,
                Resource = endpoint.Resource
            };
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Converts the server's deployment infos for the given id into endpoint objects. Errors during
    /// lookup or conversion become ErrorInfo.
    /// </summary>
    public Response<IEnumerable<Endpoint>> GetAllEndpointsForDeployment(long deploymentId)
    {
        var response = new Response<IEnumerable<Endpoint>>();
        
        try
        {
            response.Result = Server.GetDeploymentInfos(deploymentId).ToDeployedInfo();
            return response;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Opens the deployment's cluster archive in the tenant file context and returns its display
    /// items for the requested file types. The archive is disposed at the end of the try block.
    /// </summary>
    public Response<Dictionary<string, string>> LoadStartItemsForDeployment(long deploymentId, FileType[] fileTypes)
    {
        var response            = new Response<Dictionary<string, string>>();
        try
        {
            var deployment      = LoadDeployment(deploymentId);
            using var archive   = LorlaviaArchive.Create(deployment.ClusterArchiveFilePath, null, true, false, null, TenantContext.FileContext);
            
            var items           = archive.GetDisplayItemList(fileTypes);
            response.Result     = items;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Collects, for each deployment, only the keys of its display items. Archives here are opened
    /// through a CloudResourceContext over Host.Proxy. A failure on any archive stops the loop, and
    /// Result stays null because it is assigned only after the loop.
    /// </summary>
    public Response<IReadOnlyList<DeploymentFileDetails>> LoadStartItemsInDeployments(FileType[] fileTypes)
    {
        var deploymentFileDetails       = new List<DeploymentFileDetails>();
        var response                    = new Response<IReadOnlyList<DeploymentFileDetails>>();

        try
        {
            var deployments             = LoadDeployments();

            if (deployments?.Result != null)
            {
                foreach (var deployment in deployments.Result)
                {
                    using var archive           = LorlaviaArchive.Create(deployment.ClusterArchiveFilePath, null, true, false, null, new CloudResourceContext(Host.Proxy));
                    var items                   = archive.GetDisplayItemList(fileTypes);
                    var fileDetail              = new DeploymentFileDetails(deployment.Id, items.Select(x => x.Key).ToList());
                    deploymentFileDetails.Add(fileDetail);
                }
            }

            response.Result = deploymentFileDetails;

        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The destination folder must already exist. On any failure Result is set to false and
    /// ErrorInfo holds the cause.
    /// </summary>
    public Response<bool> GenerateTestFlowFromDeployment(string deploymentName, string destinationFolder, UserInfo userInfo)
    {
        var response       = new Response<bool>();
        try
        {
            if(!FilePath.DirectoryExists(destinationFolder))
            {
                throw new Exception("Destination Directory is Not Valid");
            }

            var generator   = new TestFlowGeneratorApi((TransferServer)Host);
            response.Result = generator.GenerateTestFlow(deploymentName, destinationFolder, userInfo);
        }
        catch (Exception ex)
        {
            response.Result = false;
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    
    /// <summary>
    /// New user persister per call, used by every user-management method below.
    /// </summary>
    private ServerConfigUISupportPersister<User, UserInfoPersister> CreateUserPersister()
    {
        return new ServerConfigUISupportPersister<User, UserInfoPersister>(Host, true);
    }

    /// <summary>
    /// New role persister per call, used by the role-management methods below.
    /// </summary>
    private ServerConfigUISupportPersister<Role, RolePersister> CreateRolePersister()
    {
        return new ServerConfigUISupportPersister<Role, RolePersister>(Host, true);
    }

    #region Server Browser

    /// <summary>
    /// A repository connection error returns early with Result null. Otherwise the user's
    /// authorized deployments are kept only when they have endpoints matching catalog artifacts,
    /// and the finally block always builds Result from whatever was collected, even after an
    /// exception. Dashboards is returned as an empty list.
    /// </summary>
    public Response<ServerBrowserResource> LoadServerBrowserTreeDeployables(bool returnLast, string userName = null)
    {
        var response = new Response<ServerBrowserResource>();
        var repoError = Host.GetRepositoryConnectError();
        if (repoError != null)
        {
            response.ErrorInfo = repoError;
            return response;
        }
        var keyValues = new DeploymentDictionary();
        var dashboards = new List<DashboardDisplay>();
        var deployments = new List<Deployment>();
        var catalogArtifacts = new List<ResourceCatalogArtifact>();

        try
        {
            var authorizedDeployments = Server.ServerComponentProjectDeployment.GetAuthorizedDeployments(userName);

            // Catalog artifacts are loaded only when the catalog feature is licensed. Without it
            // the list stays empty, GetPermittedEndpoints returns no endpoints, and no deployment
            // is added.
            if (Server.LicenseManager.CurrentPackage.IsItemLicensed("Catalog"))
            {
                var catalogArtifactProvider = new ResourceCatalogArtifactProvider(new SingleHostProvider(Host));
                var endpointResult = catalogArtifactProvider.GetAllCatalogArtifacts(userName, false);
                endpointResult.ForEach(artifact => catalogArtifacts.Add(artifact));
            }
            authorizedDeployments.ForEach(deployment =>
            {
                var deploymentInfo = Server.GetDeploymentInfos(deployment.Id)?.ToDeployedInfo();
                var deployableEndpoints = GetPermittedEndpoints(deploymentInfo, catalogArtifacts);
                if (deployableEndpoints.Length == 0) //There are no valid endpoints for this user, do not add
                    return;
    
                keyValues.Add(deployment.Id, deployableEndpoints);
                deployments.Add(deployment);
            });
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        finally
        {
            response.Result = new ServerBrowserResource
            {
                DeploymentDictionary = keyValues,
                Dashboards = dashboards,
                Deployments = deployments,
                CatalogArtifacts = catalogArtifacts,
                AgentAuth = Host.GetAgentAuth(),
                IsRelyServer = Host.ServerProfile.PublishingProperties.AllowAgentToProcessRequest
            };
        }

        return response;
    }

    /// <summary>
    /// An endpoint is kept only when an artifact has the same DeploymentId and an AlternateKey
    /// equal to the endpoint's Path. For example, deployment 7 with path "/orders" needs an
    /// artifact for deployment 7 keyed "/orders".
    /// </summary>
    private Endpoint[] GetPermittedEndpoints(IEnumerable<Endpoint> deployables, List<ResourceCatalogArtifact> catalogArtifacts)
    {
        return deployables.Where(ep => catalogArtifacts.Any(cat => cat.DeploymentId == ep.DeploymentId && cat.AlternateKey == ep.Path)).ToArray();
    }
    
    /// <summary>
    /// Each path is resolved by alternate key. Missing or inactive artifacts are skipped without
    /// error, and the rest are converted to endpoints in input order.
    /// </summary>
    public Response<Endpoint[]> LoadActiveEndpointForTestFlowGeneration(string[] artifactPaths)
    {
        var response = new Response<Endpoint[]>();
        try
        {
            var artifacts = new List<ResourceCatalogArtifact>();

            var persister = new ResourceCatalogArtifactPersister(Host);

            artifactPaths.ForEach(path =>
            {
                var artifact = persister.GetArtifactByAlternateKey(path);

                if (artifact is null || !artifact.IsActive)
                {
                 return;
                }

                artifacts.Add(artifact);
            });


            response.Result = artifacts.ToEndpointArray();

        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }
    #endregion
    #endregion

    #endregion

    #region Configuration

    /// <summary>
    /// Falls back to the default admin config path when AltConfigPath is empty or contains a
    /// character from Path.GetInvalidPathChars, such as a NUL character.
    /// </summary>
    private string ServerPropertiesFilePath
    {
        get {
            if (!string.IsNullOrEmpty(AltConfigPath) && AltConfigPath.IndexOfAny(Path.GetInvalidPathChars()) == -1)
                return AltConfigPath;
            return TransferServerBase.DefaultAdminConfigFilePath;
        }
    }

    public Response<(bool, ErrorInfo)> IsRepositoryConfigured()
    {
        var response = new Response<(bool, ErrorInfo)>();
        try
        {
            response.Result = Host.IsRepositoryConfigured();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    /// <summary>
    /// Returns the first cluster settings row or null, using the persister built in the
    /// constructor. A repository connection error is returned before any query.
    /// </summary>
    public Response<ClusterSettings> LoadClusterSettings()
    {
        var response = new Response<ClusterSettings>();
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }

        try
        {
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result = _clusterSettingsPersister.Query((SqlExpression)null, conn).FirstOrDefault();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The public save always raises the cluster-settings events; SaveClusterSettingsEventLess is
    /// the variant that does not.
    /// </summary>
    public Response SaveClusterSettings(ClusterSettings properties, UserInfo userInfo)
    {
        return SaveClusterSettings(properties, userInfo, true);
    }

    public Response<GeneralConfigurations> LoadGeneralConfigurations()
    {
        var response = new Response<GeneralConfigurations>();
        try
        {
            response.Result = GeneralConfigurationsHelper.LoadGeneralConfigurations(Host);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// After saving, the first Python environment entry, if there is one, gets its paths set and
    /// becomes the global PythonEnvironmentOptions. An empty list leaves the global value
    /// unchanged. The config-modified notification is raised last.
    /// </summary>
    public Response SaveGeneralConfigurations(GeneralConfigurations properties, UserInfo userInfo)
    {
        var response = new Response();

        try
        {
            GeneralConfigurationsHelper.SaveGeneralConfigurations(Host, properties, userInfo);
            var envOptions = properties.PythonNetEnvironments.FirstOrDefault();
            envOptions?.SetPaths();
            if (envOptions != null)
                JaldaLinContext.PythonEnvironmentOptions = envOptions;
            Host.RaiseConfigInfoModified(ConfigInfoType.GeneralConfigurations, ConfigInfoAction.Modified);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Checks the repository connection, refuses settings that would drop the caller's own admin
    /// rights, then inserts when Id is 0 and updates otherwise. Events are raised only when
    /// raiseEvents is true and the write succeeded.
    /// </summary>
    private Response SaveClusterSettings(ClusterSettings properties, UserInfo userInfo, bool raiseEvents)
    {
        var response = new Response();

        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }

        try
        {
            // Runs before the connection opens and before any write, so a rejected change leaves
            // the stored settings untouched.
            CheckIfRevokingOwnAdminRights(properties, userInfo);

            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Security);

            properties.PathsToClient(Host);

            if (properties.Id == 0)
            {
                _clusterSettingsPersister.InsertWithParameters(properties, false, conn);
            }
            else
            {
                _clusterSettingsPersister.UpdateWithParameters(properties, conn);
            }
            RaiseConfigModifiedEvents(raiseEvents, userInfo);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Raises the ClusterSettingsModified server event with the user, then tells the host that its
    /// cluster settings changed.
    /// </summary>
    private void RaiseConfigModifiedEvents(bool shouldRaise, UserInfo userInfo)
    {
        if (!shouldRaise) return;
        RaiseEvent(ServerEventType.ClusterSettingsModified, userInfo);
        Host.RaiseConfigInfoModified(ConfigInfoType.ClusterSettings, ConfigInfoAction.Modified);
    }
    /// <summary>
    /// Saves without events, then sets the in-memory cluster settings' UpdateDtTm to the current
    /// UTC time, whether or not the save succeeded.
    /// </summary>
    public Response SaveClusterSettingsEventLess(ClusterSettings properties, UserInfo userInfo)
    {
        var result = SaveClusterSettings(properties, userInfo, false);
        Server.ClusterSettings.UpdateDtTm = DateTime.Now.ToUniversalTime();
        
        return result;
    }

    /// <summary>
    /// The static loader catches its own exceptions and returns a default object, so failures there
    /// rarely reach this ErrorInfo.
    /// </summary>
    public Response<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneral()
    {
        var response = new Response<ServerConnectPropertiesGeneral>();
        try
        {
            response.Result = LoadServerConnectPropertiesGeneral(Host);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The connection is tested first, so the file is written only for a database that can be
    /// reached. A failed test carries a localized message saying the server will not restart.
    /// </summary>
    public Response SaveServerDatabaseInfo(string filePath, DatabaseInfo serverDbInfo)
    {
        var response = new Response<ServerConnectPropertiesGeneral>();
        try
        {
            ThrowIfServerConnectionError(serverDbInfo);
            SaveServerDatabaseInfoToFile(filePath, serverDbInfo);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<DatabaseInfo> LoadServerDatabaseInfo(string filePath)
    {
        var response = new Response<DatabaseInfo>();
        try
        {
            response.Result = LoadServerDatabaseInfo(filePath, Host);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Normalizes directory separators, then writes to the tenant database. Nothing is written when
    /// no tenant database is configured.
    /// </summary>
    public Response<ServerConnectPropertiesGeneral> SaveServerConnectPropertiesGeneral(ServerConnectPropertiesGeneral properties)
    {
        var response = new Response<ServerConnectPropertiesGeneral>();
        try
        {
            SetDirectories(properties);
            SaveServerPropertiesGeneralToDatabase(properties);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    public Response<ServerConnectProperties> LoadServerConnectProperties()
    {
        var response = new Response<ServerConnectProperties>();
        try
        {
            response.Result = LoadServerConnectPropertiesFromDb(Host);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Stores the properties on this host's tenant record through SavetoTenantDb, which silently
    /// skips when no tenant database or tenant row exists.
    /// </summary>
    public Response<ServerConnectProperties> SaveServerConnectProperties(string filePath, ServerConnectProperties properties)
    {
        var response = new Response<ServerConnectProperties>();
        try
        {
            SavetoTenantDb(properties);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    /// <summary>
    /// Writes the properties to the given file, then tells the host that connection properties
    /// changed.
    /// </summary>
    private void SaveServerPropertiesToFile(string filePath, ServerConnectProperties properties)
    {
        var persister = new ServerConnectPropertiesPersister();
        persister.SaveToFile(properties, filePath);
        
        Host.RaiseConfigInfoModified(ConfigInfoType.ServerConnectPropertiesGeneral, ConfigInfoAction.Modified);
    }

    /// <summary>
    /// Used by the embedded-server path of LoadServerConnectProperties to read the default admin
    /// config file.
    /// </summary>
    private static ServerConnectProperties LoadServerPropertiesFromFile(string filePath)
    {
        var persister = new ServerConnectPropertiesPersister();
        return persister.LoadFromFile(filePath);
    }

    /// <summary>
    /// Does nothing without a configured tenant database. The modified notification is raised only
    /// after the save has run.
    /// </summary>
    private void SaveServerPropertiesGeneralToDatabase(ServerConnectPropertiesGeneral propertiesGeneral)
    {
        if (!IsTenantDbInfoConfigured())
            return;
        var persister = new ServerConnectPropertiesGeneralPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        persister.SaveToDb(propertiesGeneral);
        Host.RaiseConfigInfoModified(ConfigInfoType.ServerConnectPropertiesGeneral, ConfigInfoAction.Modified);
    }


    /// <summary>
    /// After writing the file, a non-cloud server replaces the global MultitenantConfig with a copy
    /// of this database info under the multitenant schema. Later tenant-database reads then go to
    /// the same database.
    /// </summary>
    private void SaveServerDatabaseInfoToFile(string filePath, DatabaseInfo databaseInfo)
    {
        var persister = new ServerDatabaseInfoPersister();
        persister.SaveToFile(databaseInfo, filePath);

        if (!JaldaLinContext.IsCloudDeployment)
        {
            JaldaLinContext.MultitenantConfig = new MultitenantConfig
            {
                TenantDbInfo = new DatabaseInfo(databaseInfo)
                {
                    Schema = MultiTenancyConstants.StrMultiTenantDbSchema,
                    TableSchema = MultiTenancyConstants.StrMultiTenantDbSchema
                }
            };
        }

        
    }

    /// <summary>
    /// Finds the tenant row whose Name equals Host.Name and replaces its connection properties. A
    /// missing tenant database or tenant row ends the method without change or event.
    /// </summary>
    private void SavetoTenantDb(ServerConnectProperties properties)
    {
        if (!IsTenantDbInfoConfigured())
            return;
        DatabaseInfo dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var persister = new TenantPersister(dbInfo);

        using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
        var tenant = persister.LoadWithNameValue("Name", Host.Name, conn);
        if (tenant == null)
            return;
        tenant.ServerConnectProperties = properties;
        persister.Update(tenant, conn);
        Host.RaiseConfigInfoModified(ConfigInfoType.ServerConnectPropertiesGeneral, ConfigInfoAction.Modified);
    }

    /// <summary>
    /// On Linux, backslashes in the three directory paths are replaced with
    /// FilePath.DirectorySeparatorChar. For example, with a separator of '/', "tmp\work" becomes
    /// "tmp/work". Other platforms keep the paths as given.
    /// </summary>
    private static void SetDirectories(ServerConnectPropertiesGeneral properties)
    {
        if (JaldaLinContext.IsLinux && !string.IsNullOrWhiteSpace(properties.TempFileDirectory.UncPath))
        {
            properties.TempFileDirectory.UncPath = properties.TempFileDirectory?.UncPath.Replace('\\', FilePath.DirectorySeparatorChar);
        }

        if (JaldaLinContext.IsLinux && !string.IsNullOrWhiteSpace(properties.RExeDirectory.UncPath))
        {
            properties.RExeDirectory.UncPath = properties.RExeDirectory?.UncPath.Replace('\\', FilePath.DirectorySeparatorChar);
        }

        if (JaldaLinContext.IsLinux && !string.IsNullOrWhiteSpace(properties.PyExeDirectory.UncPath))
        {
            properties.PyExeDirectory.UncPath = properties.PyExeDirectory?.UncPath.Replace('\\', FilePath.DirectorySeparatorChar);
        }
    }

    /// <summary>
    /// True only when the multitenant setup flag is on, a config with TenantDbInfo exists and that
    /// info is set. Every tenant-database read and write in this class checks it first.
    /// </summary>
    private static bool IsTenantDbInfoConfigured()
    {
        if (JaldaLinContext.IsMultiTenantDbSetup)
        {
            if (JaldaLinContext.MultitenantConfig?.TenantDbInfo != null)
            {
                return !JaldaLinContext.MultitenantConfig.TenantDbInfo.IsNotSet;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests the connection and, on failure, prefixes the error message with the localized
    /// server-will-not-restart text before throwing the exception built from it.
    /// </summary>
    private static void ThrowIfServerConnectionError(DatabaseInfo serverDbInfo)
    {
        var connError = serverDbInfo.GetConnectionError();
        if (connError != null)
        {
            connError.Message = string.Format(Localizable.Messages.ErrorConnectingToRepository_ServerWillNotRestart_P0.Text, connError.Message);
            throw connError.BuildException();
        }
    }

    /// <summary>
    /// Cloud multitenant setups read the database info from this host's tenant row; all others read
    /// it from the file. A null result or any exception yields an empty DatabaseInfo, so callers
    /// never get null, and exceptions are reported through the host's error event.
    /// </summary>
    public static DatabaseInfo LoadServerDatabaseInfo(string filePath, IServerComponentHost host)
    {
        try
        {
            var databaseInfo = JaldaLinContext.IsMultiTenantDbSetup && JaldaLinContext.IsCloudDeployment
                ? LoadMultiTenantDatabaseInfo(host)
                : LoadSingleTenantDatabaseInfo(filePath);

            return databaseInfo ?? new DatabaseInfo();
        }
        catch (Exception ex)
        {
            host.RaiseErrorEvent(new ErrorInfo(ex));
            return new DatabaseInfo();
        }
    }

    /// <summary>
    /// A missing file returns null, which the caller turns into an empty DatabaseInfo.
    /// </summary>
    private static DatabaseInfo LoadSingleTenantDatabaseInfo(string filePath)
    {
        if (!FilePath.FileExists(filePath))
        {
            return null;
        }

        var persister = new ServerDatabaseInfoPersister();
        return persister.LoadFromFile(filePath);
    }

    /// <summary>
    /// Returns null when no tenant database is configured or no tenant row has this host's name.
    /// </summary>
    private static DatabaseInfo LoadMultiTenantDatabaseInfo(IServerComponentHost host)
    {
        if (!IsTenantDbInfoConfigured())
            return null;
        DatabaseInfo dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var persister = new TenantPersister(dbInfo);

        var filter = new TenantInfoFilter
        {
            Name = host.Name
        };
        using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
        return persister.Query(filter, conn)
            .FirstOrDefault()?.ServerDbInfo;
    }

    /// <summary>
    /// Returns a default object when no tenant database is configured, no row exists or loading
    /// fails. A stored Port of 0 is replaced with the default listener service port.
    /// </summary>
    public static ServerConnectPropertiesGeneral LoadServerConnectPropertiesGeneral(IServerComponentHost host)
    {
        try
        {
            if (!IsTenantDbInfoConfigured())
                return new ServerConnectPropertiesGeneral();
            var persister = new ServerConnectPropertiesGeneralPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            var properties = persister.LoadFromDb();
            if (properties == null)
                return new ServerConnectPropertiesGeneral();

            properties.Port = properties.Port == 0 ? Selmerel.DataContracts.ServerConstants.ListenerServiceDefaultPortNumber : properties.Port;

            return properties;
        }
        catch (Exception ex)
        {
            host.RaiseErrorEvent(new ErrorInfo(ex));
            return new ServerConnectPropertiesGeneral();
        }
    }

    /// <summary>
    /// File-based variant: a missing file yields default properties. A load failure is both raised
    /// as an error event and returned in ErrorInfo.
    /// </summary>
    public Response<ServerConnectPropertiesGeneral> LoadServerConnectPropertiesGeneral(string filePath)
    {
        var response = new Response<ServerConnectPropertiesGeneral>();
        try
        {
            var persister = new ServerConnectPropertiesGeneralFilePersister();
            var result = new ServerConnectPropertiesGeneral();
            if (FilePath.FileExists(filePath))
            {
                result = persister.LoadFromFile(filePath);
            }

            response.Result = result;
        }
        catch (Exception ex)
        {
            RaiseErrorEvent(new ErrorInfo(ex));
            response.ErrorInfo = new ErrorInfo(ex);
        }
        
        return response;
    }

    /// <summary>
    /// An embedded server with an embedded-server license reads the default admin config file; all
    /// others read the tenant database. Exceptions produce an error event and default properties.
    /// </summary>
    public static ServerConnectProperties LoadServerConnectProperties(IServerComponentHost host)
    {
        try
        {
            if (host.LicenseManager.AllowEmbeddedServer && JaldaLinContext.IsEmbeddedServer())
            {
                return LoadServerPropertiesFromFile(TransferServerBase.DefaultAdminConfigFilePath);
            }

            return LoadServerConnectPropertiesFromDb(host);
        }
        catch (Exception ex)
        {
            host.RaiseErrorEvent(new ErrorInfo(ex));
            return new ServerConnectProperties();
        }
    }

    /// <summary>
    /// Checks only that TenantDbInfo exists and is set, not the multitenant setup flag. A missing
    /// database info or tenant row yields default properties.
    /// </summary>
    private static ServerConnectProperties LoadServerConnectPropertiesFromDb(IServerComponentHost host)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig?.TenantDbInfo;
        if (dbInfo is null || dbInfo.IsNotSet)
        {
            return new ServerConnectProperties();
        }
        using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
        var persister = new TenantPersister(dbInfo);
        var tenant = persister.Query(new TenantInfoFilter { Name = host.Name}, conn).FirstOrDefault();
        return tenant?.ServerConnectProperties ?? new ServerConnectProperties();
    }

    /// <summary>
    /// Skips the check when the repository DbInfo is not set. For the cached server profile and
    /// cluster settings that have a non-zero Id, a newer stored version raises Modified; if the row
    /// no longer exists, Deleted is raised. Cached items with Id 0 are not checked.
    /// </summary>
    private void DetectConfigInfoChanges()
    {
        try
        {
            if (Host?.DbInfo?.IsNotSet ?? false) return;
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            if (Host.ServerProfile.Id != 0)
            {
                if (_profilePersister.IsModifiedSince(Host.ServerProfile.Id, Host.ServerProfile.UpdateDtTm, conn))
                    Host.RaiseConfigInfoModified(ConfigInfoType.ServerProfile, ConfigInfoAction.Modified);
                else if (!_profilePersister.Exists(Host.ServerProfile.Id, conn))
                    Host.RaiseConfigInfoModified(ConfigInfoType.ServerProfile, ConfigInfoAction.Deleted);
            }

            if (Host.ClusterSettings.Id != 0)
            {
                if (_clusterSettingsPersister.IsModifiedSince(Host.ClusterSettings.Id, Host.ClusterSettings.UpdateDtTm, conn))
                    Host.RaiseConfigInfoModified(ConfigInfoType.ClusterSettings, ConfigInfoAction.Modified);
                else if (!_clusterSettingsPersister.Exists(Host.ClusterSettings.Id, conn))
                    Host.RaiseConfigInfoModified(ConfigInfoType.ClusterSettings, ConfigInfoAction.Deleted);
            }
        }
        catch (Exception ex)
        {
            // Errors are throttled to one report per five minutes. For example, a report at 10:00
            // suppresses a failure at 10:03, and one at 10:06 is reported; the timestamp changes
            // only when a report is made.
            if ((DateTime.UtcNow - _errorRaised).TotalMinutes < 5) return;
            var errorInfo = new ErrorInfo(ex)
            {
                Message = Localizable.Messages.ErrorLoadingServerConfigurationSettings.Text + ex.Message
            };
            _errorRaised = DateTime.UtcNow;
            RaiseErrorEvent(errorInfo);
        }
    }

    /// <summary>
    /// Skipped when the settings allow all users. Otherwise the saving user's permission under the
    /// new settings must still include server admin, or the save is refused with a ServerException.
    /// </summary>
    private void CheckIfRevokingOwnAdminRights(ClusterSettings properties, UserInfo userInfo)
    {
        if (properties.AllowAllUsers) return;

        var permission = properties.GetPermission(userInfo);

        if (!permission.IsServerAdmin)
        {
            throw new ServerException(Localizable.Messages.YouCannotRevokeYourOwnAdminPrivileges.Text);
        }
    }

    /// <summary>
    /// Embedded servers get default settings without a database read. A missing row raises a
    /// warning on both event channels and falls back to defaults, and a load failure raises an
    /// error event and also returns defaults.
    /// </summary>
    public static ClusterSettings LoadClusterSettings(IServerComponentHost host)
    {
        try
        {
            if (JaldaLinContext.IsEmbeddedServer())
            {
                return new ClusterSettings();
            }

            using var conn = host.CreateAndOpenConnection(HostConnectionUsage.Repository);
            var persister = new ClusterSettingsPersister(host.DbInfo);
            var clusterSetting = persister.LoadFirst(conn);

            if (clusterSetting == null)
            {
                var evt = new ServerEvent
                {
                    Message = Localizable.Messages.ClusterSettingsNotFound_AssigningDefault.Text,
                    Severity = ServerEventSeverity.Warning
                };
                JaldaLinContext.EventManager.RaiseEvent(evt);

                host.RaiseServerEvent(evt);
            }

            clusterSetting ??= new ClusterSettings();

            return clusterSetting;
        }
        catch (Exception ex)
        {
            var errorInfo = new ErrorInfo(ex)
            {
                Message = Localizable.Messages.ErrorLoadingRepositoryOrServerProfile.Text + ex.Message
            };
            host.RaiseErrorEvent(errorInfo);
        }

        return new ClusterSettings();
    }

    /// <summary>
    /// Any failure is reported with a localized prefix through the host's error event, and a
    /// default GeneralConfigurations is returned.
    /// </summary>
    public static GeneralConfigurations LoadInProcConfigurations(IServerComponentHost host)
    {
        try
        {
            return GeneralConfigurationsHelper.LoadGeneralConfigurations(host);
        }
        catch (Exception ex)
        {
            var errorInfo = new ErrorInfo(ex)
            {
                Message = Localizable.Messages.ErrorLoadingGeneralConfigurationsForExpressClient.Text + ex.Message
            };
            host.RaiseErrorEvent(errorInfo);
        }

        return new GeneralConfigurations();
    }

    #endregion

    /// <summary>
    /// Loads one profile by name after the repository connection check; a missing profile is
    /// whatever the persister returns.
    /// </summary>
    public Response<ServerProfile> LoadServerProfile(string name)
    {
        var response = new Response<ServerProfile>();
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }

        try
        {
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result = _profilePersister.GetServerProfileByName(name, conn);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Inserts when Id is 0 and updates otherwise. The host is told that its own profile changed
    /// only when the saved Id matches its current profile's Id. The ServerProfileModified event is
    /// raised for every successful save.
    /// </summary>
    public Response SaveServerProfile(ServerProfile profile, UserInfo userInfo)
    {
        var response = new Response();
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }
        try
        {
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Security);
            if (profile.Id == 0)
            {
                _profilePersister.InsertWithParameters(profile, false, conn);
            }
            else
            {
                _profilePersister.UpdateWithParameters(profile, conn);
            }

            if (Host.ServerProfile.Id == profile.Id)
                Host.RaiseConfigInfoModified(ConfigInfoType.ServerProfile, ConfigInfoAction.Modified);
            RaiseEvent(ServerEventType.ServerProfileModified, userInfo);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Deletes by name and raises ServerProfileModified. When the host's own profile is deleted,
    /// DetectConfigInfoChanges later reports it through its Exists check.
    /// </summary>
    public Response DeleteServerProfile(string name, UserInfo userInfo)
    {
        var response = new Response();
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }
        try
        {
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Security);

            _profilePersister.Delete(name, conn);
            RaiseEvent(ServerEventType.ServerProfileModified, userInfo);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// Result starts as an empty array, so a repository error still returns an empty array and not
    /// null.
    /// </summary>
    public Response<ServerProfile[]> GetServerProfiles()
    {
        var response = new Response<ServerProfile[]> { Result = Array.Empty<ServerProfile>() };
        ErrorInfo error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            response.ErrorInfo = error;
            return response;
        }
        try
        {
            using var conn = Host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            response.Result = _profilePersister.Query((SqlExpression)null, conn).ToArray();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return response;
    }

    /// <summary>
    /// The connection opens first, so connection failures go to the catch block. A blank profile
    /// name in the connection properties, a name with no stored row, or an exception each end in a
    /// warning or error event and a default profile that includes every server component type.
    /// </summary>
    public static ServerProfile LoadServerProfile(IServerComponentHost host)
    {
        try
        {
            using var conn = host.CreateAndOpenConnection(HostConnectionUsage.ReadOnly);
            if (string.IsNullOrWhiteSpace(host.ConnectProperties.ServerProfile))
            {
                var evt = new ServerEvent
                {
                    Message = Localizable.Messages.ServerProfileNotSpecifiedInServerConnectionProperties_UsingDefault.Text,
                    Severity = ServerEventSeverity.Warning
                };
                host.RaiseServerEvent(evt);
                JaldaLinContext.EventManager.RaiseEvent(evt);
            }
            else
            {
                var persister = new ServerProfilePersister(host.DbInfo);

                var serverProfileFilter = new ServerProfileFilter
                {
                    Name = host.ConnectProperties.ServerProfile
                };

                var result = persister.Query(serverProfileFilter, conn).FirstOrDefault();
                if (result == null)
                {
                    var evt = new ServerEvent
                    {
                        Message = Localizable.Messages.ServerProfileNotFoundInRepository_UsingDefault.Text,
                        Severity = ServerEventSeverity.Warning
                    };

                    host.RaiseServerEvent(evt);
                    JaldaLinContext.EventManager.RaiseEvent(evt);
                }

                return result ?? new ServerProfile
                       {
                           ComponentTypes = ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.All).ToList()
                       };
            }

        }
        catch (Exception ex)
        {
            var errorInfo = new ErrorInfo(ex)
            {
                Message = Localizable.Messages.ErrorLoadingServerProfile.Text + ex.Message
            };
            host.RaiseErrorEvent(errorInfo);
        }


        return new ServerProfile { ComponentTypes = ServerComponentGroups.GetServerComponentTypeList(ServerComponentGroupType.All).ToList() };
    }

    /// <summary>
    /// Works against the DatabaseInfo passed in, not the host's repository, and reports the
    /// persister's answer in Result.
    /// </summary>
    public Response<bool> IsUpgradedRepository(DatabaseInfo dbInfo)
    {
        var response = new Response<bool>();
        try
        {
            using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
            var persister = new LegacyServerProfilePersister(dbInfo);
            response.Result = persister.IsUpgradedRepository();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    /// <summary>
    /// The empty filter returns every legacy profile row from the given database.
    /// </summary>
    public Response<List<LegacyServerProfile>> GetLegacyServerProfiles(DatabaseInfo dbInfo)
    {
        var response = new Response<List<LegacyServerProfile>>();
        try
        {
            using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
            var persister = new LegacyServerProfilePersister(dbInfo);
            response.Result = persister.Query(new PersistableFilterBase(), conn).ToList();
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    /// <summary>
    /// Always updates, never inserts, the profile in the request's database.
    /// </summary>
    public Response UpgradeServerProfile(ServerProfileUpgradeRequest request)
    {
        var response = new Response();
        try
        {
            using var conn = request.DbInfo.CreateAndOpenConnection(HostConnectionUsage.None);
            var persister = new ServerProfilePersister(request.DbInfo);
            persister.UpdateWithParameters(request.Profile, conn);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }
    #region Authentication
    #region User Management
    /// <summary>
    /// Thin delegation to a new user persister; that persister builds the Response and its
    /// ErrorInfo.
    /// </summary>
    public Response<User[]> LoadUsers(UserQueryFilter filter)
    {
        return CreateUserPersister().Load(filter);
    }

    public Response<User> LoadUser(long id)
    {
        return CreateUserPersister().Load(id);
    }

    public Response<long> SaveUser(User user, UserInfo userInfo)
    {
        return CreateUserPersister().Save(user, userInfo);
    }

    public Response DeleteUser(long id, UserInfo userInfo)
    {
        return CreateUserPersister().Delete(id, userInfo);
    }

    /// <summary>
    /// Role calls delegate in the same way to a fresh role persister.
    /// </summary>
    public Response<Role[]> LoadRoles()
    {
        return CreateRolePersister().Load();
    }

    public Response<Role> LoadRole(long id)
    {
        return CreateRolePersister().Load(id);
    }

    public Response<long> SaveRole(Role role, UserInfo userInfo)
    {
        return CreateRolePersister().Save(role, userInfo);
    }

    public Response DeleteRole(long id, UserInfo userInfo)
    {
        return CreateRolePersister().Delete(id, userInfo);
    }

    /// <summary>
    /// An empty filter is passed, so the persister decides what an unfiltered user load returns.
    /// </summary>
    public Response<User[]> GetAllUsers()
    {
        var filter = new UserQueryFilter();
        return CreateUserPersister().Load(filter);
    }

    #endregion
    #endregion
}
