/*
 * Stores and serves AI chat conversations per tenant: chats are saved straight to the vector
 * database's DbInfo, while messages are queued through a buffered writer that all instances share.
 * Persisters, the memory service and the writer are resolved lazily from the host of the current
 * TenantContext.TenantName, so every call depends on the ambient tenant at call time. Read paths
 * that return messages flush the tenant's writer before querying so that queued rows are visible.
 * Deployed-artifact chats branch into either a prompt-template session or a queued flow job.
 * Failures are mostly turned into Response objects carrying GeneralServerError and the exception
 * message, not thrown.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.MemoryManagement;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Server.Chat;

public class ChatService : IChatService, IDisposable
{
    /// <summary>
    /// Created on first use by the chatPersister property and then reused for the life of this
    /// instance.
    /// </summary>
    private ChatPersister _chatPersister;
    private ChatMessagePersister _chatMessagePersister;
    /// <summary>
    /// Static, so one cache is shared by every ChatService instance in the process; entries are
    /// keyed by tenant name and expire after 30 minutes without access.
    /// </summary>
    private static SlidingWindowCache<string, ChatMessageBulkWriter> _chatMessageBulkWriterStore;
    private IAiProcessor aiService;
    /// <summary>
    /// Read as the fallback user name wherever a caller passes no userId.
    /// </summary>
    private readonly User _user;
    private IMemoryService _memoryService;
    private bool _disposed;
    /// <summary>
    /// Captured once in the constructor; chatPersister uses it only as a guard and builds its
    /// persister from the tenant host instead.
    /// </summary>
    private readonly DatabaseInfo _dbInfo;
    private readonly TokenCounter _tokenCounter = new (new SimpleTokenizer());
    
    /// <summary>
    /// If the host does not implement IHasVectorDb or has no VectorRepo, _dbInfo stays null and
    /// every later chatPersister access throws InvalidOperationException.
    /// </summary>
    public ChatService(IServerComponentHost host)
    {
        _dbInfo = (host as IHasVectorDb)?.VectorRepo?.DbInfo;
    }
    
    /// <summary>
    /// Creates the shared cache on the first access from any instance with a 30-minute sliding
    /// window; later calls return the same object.
    /// </summary>
    private SlidingWindowCache<string, ChatMessageBulkWriter> chatMessageBulkWriterStore
    {
        get
        {
            _chatMessageBulkWriterStore ??= new
                SlidingWindowCache<string, ChatMessageBulkWriter>(TimeSpan.FromMinutes(30));
            
            return _chatMessageBulkWriterStore;
        }
    }

    private ChatPersister chatPersister
    {
        get
        {
            // Guard on the constructor-time DbInfo; it runs on every access, even after a
            // persister exists.
            if (_dbInfo == null)
                throw new InvalidOperationException("Vector database info is not set.");
                
            if (_chatPersister == null)
            {
                // The persister is built from the current tenant's host, which may differ from the
                // host given to the constructor.
                var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
                var vectorDbHost = host as IHasVectorDb;
                
                if (vectorDbHost.VectorRepo?.DbInfo != null)
                {
                    // Assigned only when the tenant host exposes a DbInfo.
                    _chatPersister = new(vectorDbHost.VectorRepo.DbInfo);
                }
            }
            
            return _chatPersister;
        }
    }

    private ChatMessagePersister chatMessagePersister
    {
        get
        {
            // Bound to the tenant active on first access; later tenant switches on the same
            // instance keep this persister.
            if (_chatMessagePersister == null)
            {
                var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
                _chatMessagePersister = new ChatMessagePersister((host as IHasVectorDb).VectorRepo.DbInfo);
            }

            return _chatMessagePersister;
        }
    }

    /// <summary>
    /// Each access looks up the writer for the current tenant. A cached writer is re-pointed at
    /// this instance's message persister so queued writes go to the database this instance
    /// resolved; otherwise a new writer is created and cached for the tenant.
    /// </summary>
    private ChatMessageBulkWriter chatMessageBulkWriter
    {
        get
        {
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

            // TryGet also counts as an access for the sliding expiry, so a tenant that keeps using
            // the writer keeps its entry alive.
            if (chatMessageBulkWriterStore.TryGet(TenantContext.TenantName, out var taskPushers))
            {
                taskPushers.UpdatePersister(chatMessagePersister);
            }
            else
            {
                taskPushers = new ChatMessageBulkWriter(host, chatMessagePersister, 5000, 500, 20000);
                chatMessageBulkWriterStore.Set(TenantContext.TenantName, taskPushers);
            }
            
            return taskPushers;
        }
    }

    /// <summary>
    /// Lazily built from the current tenant's host on first use and then kept for this instance.
    /// </summary>
    private IMemoryService memoryService
    {

        get
        {
            if (_memoryService == null)
            {
                var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
                _memoryService = new MemoryService(host);
            }

            return _memoryService;
        }
    }

    /// <summary>
    /// Saves a new chat and a system greeting message on one connection. The greeting goes directly
    /// through chatMessagePersister, not the bulk writer, so it is readable immediately without a
    /// flush.
    /// </summary>
    public async Task<Response<Chat>> CreateChatAsync(string userId = null)
    {
        var chat = new Chat
        {
            CreatedAt = DateTime.UtcNow,
            LastUpdated = DateTime.UtcNow,
            Title = "New chat",
            UserId = userId
        };

        var chatMessage = new AChatMessage()
        {
            Id = Guid.NewGuid(),
            ChatId = chat.Id,
            Role = "system",
            Content = "Hi! How can I help you?",
            Timestamp = DateTime.UtcNow
        };
        
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            
            chatPersister.Save(chat, connection);
            chatMessagePersister.Save(chatMessage, connection);

            
            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Persists a caller-built chat unchanged and returns the same instance.
    /// </summary>
    public async Task<Response<Chat>> CreateNewChat(Chat chat)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            
            chatPersister.Save(chat, connection);
            

            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Uses the session id as the chat's own Id as well as its SessionId, so a lookup by either key
    /// finds the same row.
    /// </summary>
    public async Task<Response<Chat>> CreateChatWithSessionAsync(Guid sessionId, string userId = null, bool isDeployedAgent = false)
    {
        var chat = new Chat
        {
            Id = sessionId,
            CreatedAt = DateTime.UtcNow,
            LastUpdated = DateTime.UtcNow,
            SessionId = sessionId,
            Title = "New chat",
            UserId = userId,
            IsDeployedAgentChat = isDeployedAgent
        };
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            
            chatPersister.Save(chat, connection);
            

            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Delegates chat creation to DefaultChatCreationService for the current tenant. Errors are
    /// stored on the response without setting HttpCode, unlike the other methods.
    /// </summary>
    public async Task<Response<ChatDTO>> CreateChatForDefaultAgentInfoAsync(DefaultAgentInfo agentInfo, Guid clientId,
        string userId = null)
    {
        var response = new Response<ChatDTO>();
        
        try
        {
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
            
            var chatCreationService = new DefaultChatCreationService(host);

            var clientChat = chatCreationService.CreateChat(agentInfo, clientId, userId ?? _user?.UserName);
            
            response.Result = clientChat;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        
        return response;
    }
    
    /// <summary>
    /// Starts a chat for a deployed catalog artifact. Unlike most methods here, it has no
    /// try/catch, so a missing host or artifact, or an unsupported type, surfaces as a thrown
    /// exception.
    /// </summary>
    public async Task<Response<Chat>> CreateChat(string artifactPath, Guid clientId, string userId = null)
    {
        var host = JaldaLinContext.GetInstance(TenantContext.TenantName);
        if (host == null)
        {
            throw new InvalidOperationException($"Host {TenantContext.TenantName} not found.");
        }

        var catalogArtifact = host.ResourceCatalogAi.GetArtifactByArtifactPath(artifactPath);

        if (catalogArtifact == null)
        {
            throw new InvalidOperationException($"Artifact {artifactPath} not found.");
        }
        
        var deploymentId = catalogArtifact.DeploymentId;
        
        // The artifact's deployment supplies the archive path that the artifact files are read
        // from.
        var deployment = LoadDeployment(deploymentId);

        // The archive is opened through the host's proxy via CloudResourceContext.
        var car = LorlaviaArchive.Create(deployment.ClusterArchiveFilePath,
            fileContext: new CloudResourceContext(host?.Proxy));

        // AiAgent and Subflow artifacts both run as a queued flow job; TemplateAgent artifacts run
        // as an in-process prompt session; any other type throws NotSupportedException.
        var chat = catalogArtifact.ArtifactType switch
        {
            CatalogArtifactType.AiAgent or CatalogArtifactType.Subflow =>
                StartAiFlowChat(clientId, userId, catalogArtifact, car, host, deploymentId),
            CatalogArtifactType.TemplateAgent =>
                StartTemplateAgentChat(clientId, userId, catalogArtifact, car, host, deploymentId),
            _ => throw new NotSupportedException("Unknown artifact type")
        };
        
        return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat}; 
        
    }

    /// <summary>
    /// Loads the artifact's prompt template, creates and saves a deployed session under a new Guid,
    /// and returns a chat whose Id and SessionId both equal that session's Id. This method itself
    /// does not call chatPersister.
    /// </summary>
    private Chat StartTemplateAgentChat(Guid clientId, string userId, ResourceCatalogArtifact artifact,
        LorlaviaArchive car, IServerComponentHost host, long deploymentId)
    {
        var aiTemplateLoader = new AiTemplateLoader(host);
        var promptAgentDocument = aiTemplateLoader.LoadPromptAgentDocument(artifact.ArtifactPath);
        var template = promptAgentDocument.Template;

        var aiSessionFactoryServer = new AiSessionFactoryServer(host);

        var session = aiSessionFactoryServer.CreateAndSaveNewDeployedSession(Guid.NewGuid(), artifact.ArtifactPath, userId, template, clientId);
        
        var chat = new Chat
        {
            Id = session.Id,
            CreatedAt = DateTime.Now,
            LastUpdated = DateTime.Now,
            DeploymentId = deploymentId,
            Title = "New chat",       
            AiAgentJobId = -1,
            IsDeployedAgentChat = true,
            SessionId = session.Id      
        };
        
        chat.UserId = userId ?? _user?.UserName;

        var promptAgentSession = new SinglePromptAiAgentSession(host, session);
        // Initialize runs before the start message is sent; the send is awaited synchronously, so
        // the caller blocks until it completes.
        promptAgentSession.Initialize();
        promptAgentSession.SendStartMessage().GetAwaiter().GetResult();

        return chat;
    }

    /// <summary>
    /// Loads the flow document from the artifact's UNC path using the archive, wraps it in a Job
    /// tagged as a deployed AI flow, and queues it on the host. The returned chat records the job
    /// id but no Id or SessionId is set here.
    /// </summary>
    private Chat StartAiFlowChat(Guid clientId, string userId, ResourceCatalogArtifact artifact, LorlaviaArchive car, 
        IServerComponentHost host, long deploymentId)
    {
        var filetype = FilePath.GetFileType(artifact.FilePath.UncPath);

        var flow = FlowDocument.Load(artifact.FilePath.UncPath, filetype, car);

        var job = new Job(flow, artifact.FilePath.UncPath)
        {
            Host = host,
            UserInfo = new UserInfo() {UserName = userId ?? _user?.UserName},
            ClientId = clientId,
            TransferJobType = ServerJobType.DeployedAiFlow
        };
        
        // A direct cast: a host of another type throws here, and the null check below fires only
        // when host itself is null.
        var transferServer = (TransferServer)host;
        
        if (transferServer == null)
        {
            throw new InvalidOperationException("Host not found.");
        }
        
        // The job is started through a queue message; the returned id links the chat to the
        // running job.
        var jobId = transferServer.StartJobViaQueueMessage(job);
                
        var chat = new Chat
        {
            UserId = userId ?? _user?.UserName,
            CreatedAt = DateTime.Now,
            LastUpdated = DateTime.Now,
            DeploymentId = deploymentId,
            Title = "New chat",
            AiAgentJobId = jobId,
            IsDeployedAgentChat = true
        };

        return chat;
    }

    /// <summary>
    /// Loads a chat together with all of its messages after flushing queued writes, so messages
    /// sent moments earlier are included.
    /// </summary>
    public async Task<Response<Chat>> GetChatAsync(Guid chatId)
    {
        try
        {
            // Flush any pending messages to ensure they're persisted before loading
            await chatMessageBulkWriter.FlushAsync();
            
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            var chat = chatPersister.Load(chatId, connection);

            if (chat == null)
            {
                return new Response<Chat> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }

            // The Guid is formatted into the SQL text as a quoted literal to match the ChatId
            // column.
            var filter = new PersistableFilterBase()
            {
                WhereClause = $"\"ChatId\" = '{chatId}'",
            };

            var messages = chatMessagePersister.Query(filter, connection);

            chat.Messages = messages.ToList();

            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Handles one user turn: queues the user message, builds a prompt from the history, asks
    /// aiService for a reply, queues that reply, refreshes LastUpdated and adds only the assistant
    /// message to working memory. The reply message is returned.
    /// </summary>
    public async Task<Response<AChatMessage>> SendMessageAsync(ChatMessageDTO chatMessageDTO)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();

            var chat = chatPersister.Load(chatMessageDTO.ChatId, connection);

            if (chat == null)
            {
                return new Response<AChatMessage> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }

            // Overwrites any role the caller supplied; the same DTO is reused below for the
            // assistant reply.
            chatMessageDTO.Role = "user";

            var chatMessage = CreateChatMessage(chatMessageDTO);

            await chatMessageBulkWriter.WriteAsync(chatMessage);
            
            // Loads the chat history into chat.Messages when empty and appends the new user text
            // to the prompt.
            var message = await PrepareAIPromptAsync(chat, chatMessageDTO.Content);

            // Evaluated on the history just loaded by PrepareAIPromptAsync; when it holds exactly
            // two messages the user's text becomes the title, and the Update below saves it.
            if (chat.Messages.Count == 2)
            {
                chat.Title = chatMessageDTO.Content;
            }
            
            var content = await aiService.GetResultFromAPI(message, CancellationToken.None);

            // Mutates the caller's DTO, so after the call it holds the assistant's content and
            // role.
            chatMessageDTO.Content = content;
            chatMessageDTO.Role = "assistant";
            
            var assistantMessage = CreateChatMessage(chatMessageDTO);

            await chatMessageBulkWriter.WriteAsync(assistantMessage);

            chat.LastUpdated = DateTime.UtcNow;

            chatPersister.Update(chat, connection);
            
            await memoryService.AddChatToWorkingMemoryAsync(assistantMessage, chat.SessionId);
            
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.AOk, Result = assistantMessage};
        }
        catch (Exception ex)
        {
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Finds a chat by SessionId; when none exists it creates one whose Id equals the session id.
    /// The create call opens its own connection while this one is still open.
    /// </summary>
    public async Task<Response<Chat>> GetOrCreateChatBySessionIdAsync(Guid sessionId, string userId = null, bool isDeployedAgent = false)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
        
            var filter = new PersistableFilterBase()
            {
                WhereClause = $"\"SessionId\" = '{sessionId}'"
            };
        
            // Only the first match is used if several chats share the session.
            var chat = chatPersister.Query(filter, connection).FirstOrDefault();
        
            if (chat == null)
            {
                var createResponse = await CreateChatWithSessionAsync(sessionId, userId, isDeployedAgent);
                return createResponse;
            }
        
            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Stores a message with the role the caller supplied, without any AI call, then refreshes
    /// LastUpdated and adds the message to working memory.
    /// </summary>
    public async Task<Response<AChatMessage>> SaveNewMessage(ChatMessageDTO chatMessageDTO)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();

            var chat = chatPersister.Load(chatMessageDTO.ChatId, connection);

            if (chat == null)
            {
                return new Response<AChatMessage> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }

            var newMessage = CreateChatMessage(chatMessageDTO);

            await chatMessageBulkWriter.WriteAsync(newMessage);

            chat.LastUpdated = DateTime.UtcNow;

            chatPersister.Update(chat, connection);
            await memoryService.AddChatToWorkingMemoryAsync(newMessage, chat.SessionId);

            return new Response<AChatMessage> {HttpCode = HttpResponseCode.AOk, Result = newMessage};
        }
        catch (Exception ex)
        {
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Converts an agent message, attaches it to the chat and queues it. Unlike the DTO overload,
    /// it does not add the message to working memory.
    /// </summary>
    public async Task<Response<AChatMessage>> SaveNewMessage(AiAgentMessage message, Guid chatId)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();

            var chat = chatPersister.Load(chatId, connection);
            
            if (chat == null)
            {
                return new Response<AChatMessage> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }
            
            var newMessage = AChatMessage.FromAiAgentMessage(message);
            newMessage.ChatId = chatId;
            
            await chatMessageBulkWriter.WriteAsync(newMessage);

            chat.LastUpdated = DateTime.UtcNow;

            chatPersister.Update(chat, connection);

            return new Response<AChatMessage> {HttpCode = HttpResponseCode.AOk, Result = newMessage};
        }
        catch (Exception ex)
        {
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Builds a stored message with a fresh Guid and UTC timestamp; a null MessageType defaults to
    /// the name of AiMessageType.Normal.
    /// </summary>
    private AChatMessage CreateChatMessage(ChatMessageDTO chatMessageDTO)
    {
        var chatMessage = new AChatMessage
        {
            Id = Guid.NewGuid(),
            ChatId = chatMessageDTO.ChatId,
            Role = chatMessageDTO.Role,
            Content = chatMessageDTO.Content,
            MessageType = chatMessageDTO.MessageType ?? AiMessageType.Normal.ToString(),
            Timestamp = DateTime.UtcNow,
            UserId = chatMessageDTO.UserId,
            SessionId = chatMessageDTO.SessionId
        };
        
        return chatMessage;
    }
    
    /// <summary>
    /// Maps an agent message to a DTO; the role is the description text of its Source enum value.
    /// </summary>
    public ChatMessageDTO CreateChatMessage(AiAgentMessage aiAgentMessage, Guid chatId, string userId)
    {
        var message = new ChatMessageDTO
        {
            ChatId = chatId,
            Content = aiAgentMessage.Message,
            Role = aiAgentMessage.Source.GetDescription(),
            UserId = userId,
            SessionId = aiAgentMessage.SessionId
        };

        return message;
    }

    /// <summary>
    /// Reloads the chat's messages only when chat.Messages is empty, then appends the new text. For
    /// content "hello" the result is whatever BuildMessageForPrompt renders, followed by "\nuser:
    /// hello".
    /// </summary>
    private async Task<string> PrepareAIPromptAsync(Chat chat, string userContent)
    {
        if (chat.Messages.Count == 0) 
        {
            using var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection();
        
            var filter = new PersistableFilterBase()
            {
                WhereClause = $"\"ChatId\" = '{chat.Id}'"
            };
        
            var messages = chatMessagePersister.Query(filter, connection);
            
            chat.Messages = messages.ToList();
        }

        return chat.BuildMessageForPrompt() + "\nuser: " + userContent;
    }

    /// <summary>
    /// Renames a chat and bumps LastUpdated; a missing chat yields ResourceNotFound.
    /// </summary>
    public async Task<Response<Chat>> UpdateChatTitleAsync(Guid chatId, string chatTitle)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            var chat = chatPersister.Load(chatId, connection);

            if (chat == null)
            {
                return new Response<Chat> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }


            chat.Title = chatTitle;
            chat.LastUpdated = DateTime.UtcNow;

            chatPersister.Update(chat, connection);
            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Returns every chat row with no user filter and without loading messages, so no flush is
    /// needed.
    /// </summary>
    public async Task<Response<IEnumerable<Chat>>> GetChatsAsync()
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            IEnumerable<Chat> chats = chatPersister.FetchAll(connection);

            return new Response<IEnumerable<Chat>> {HttpCode = HttpResponseCode.AOk, Result = chats};
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<Chat>> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Lists a user's chats newest first, then drops chats whose SessionId is not among the user's
    /// sessions. For chats on sessions A, B and C where the session service returns A and C, only
    /// the A and C chats remain; Where keeps the LastUpdated order.
    /// </summary>
    public async Task<Response<IEnumerable<Chat>>> GetChatsByUserIdAsync(string userId)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
            var filter = new PersistableFilterBase()
            {
                WhereClause = $"\"UserId\" = '{userId?.Replace("'", "''")}'"
            };
            
            filter.OrderByList.Add(new OrderBy(nameof(Chat.LastUpdated), SortOrder.Descending));
            
            var chats = chatPersister.Query(filter, connection);
            
            var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

            // Sessions are read from the host's main DbInfo, not from the vector database that
            // holds the chats.
            var sessionService = SessionInfoServiceFactory.Create(host.DbInfo);

            // Use server-side validation to ensure the sessions actually exist
            // This prevents the scenario where chat exists but session doesn't
            var userSessions = sessionService.GetSessionsByUser(userId);
            var validSessionIds = new HashSet<Guid>(userSessions.Select(s => s.Id));
            
            var validChats = chats.Where(chat => validSessionIds.Contains(chat.SessionId)).ToList();
            
            return new Response<IEnumerable<Chat>> {HttpCode = HttpResponseCode.AOk, Result = validChats};
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<Chat>> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Looks up a chat by SessionId without loading its messages; used by the message readers below
    /// to resolve the chat id.
    /// </summary>
    public async Task<Response<Chat>> GetChatBySessionIdAsync(Guid sessionId)
    {
        try
        {
            using var connection = chatPersister.DbInfo.CreateAndOpenConnection();
        
            var filter = new PersistableFilterBase()
            {
                WhereClause = $"\"SessionId\" = '{sessionId}'"
            };
        
            var chat = chatPersister.Query(filter, connection).FirstOrDefault();
        
            if (chat == null)
            {
                return new Response<Chat> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Chat not found")};
            }
        
            return new Response<Chat> {HttpCode = HttpResponseCode.AOk, Result = chat};
        }
        catch (Exception ex)
        {
            return new Response<Chat> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Deletes all of a chat's messages first, then the chat row itself, both on the message
    /// persister's connection. Result is true even when no chat existed.
    /// </summary>
    public async Task<Response<bool>> DeleteChatAsync(Guid chatId)
    {
        try
        {
            using var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection();
            
            //deleting all chat messages for chat
            SqlWhere deleteMessageFilter = new SqlWhere();
            // The filter matches every message whose ChatId column equals chatId.
            deleteMessageFilter.AddExpression(
                new SqlBinaryOperator(
                    new SqlColumn("ChatId"), new SqlConstant(chatId),
                    SqlBinaryOperatorType.Equal) { Operator = SqlBinaryOperatorType.Equal },
                SqlBinaryOperatorType.And);

            chatMessagePersister.Delete(deleteMessageFilter, connection);

            //deleting chat
            var chat = chatPersister.Load(chatId, connection);

            if (chat != null)
            {
                chatPersister.Delete(chat, connection);
            }
            
            return new Response<bool> {HttpCode = HttpResponseCode.AOk, Result = true};
        }
        catch (Exception ex)
        {
            return new Response<bool> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }

    /// <summary>
    /// Reads the deployment record through the host's own connection; returns null when no
    /// deployment has that id.
    /// </summary>
    private Deployment LoadDeployment(long deploymentId)
    {
        var host = JaldaLinContext.GetInstance(TenantContext.TenantName);

        var deploymentPersister = new DeploymentPersister(host);
        
        using var connection = host?.CreateAndOpenConnection();
        DeploymentFilter filter = new DeploymentFilter { Id = deploymentId };

        return deploymentPersister.Query(filter, connection).FirstOrDefault();
    }

    /// <summary>
    /// Deletes one message by id; an unknown id still returns success with true.
    /// </summary>
    public async Task<Response<bool>> DeleteMessageAsync(Guid messageId)
    {
        try
        {
            using var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection();
            
            var message = chatMessagePersister.Load(messageId, connection);

            if (message != null)
            {
                chatMessagePersister.Delete(message, connection);
            }
            
            return new Response<bool> {HttpCode = HttpResponseCode.AOk, Result = true};
        }
        catch (Exception ex)
        {
            return new Response<bool> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    /// <summary>
    /// Returns up to count messages of the session's chat, newest first. With five stored messages
    /// and count 3, the last three come back in reverse time order.
    /// </summary>
    public async Task<Response<IEnumerable<AChatMessage>>> GetRecentMessagesAsync(int count, Guid sessionId)
    {
        try
        {
            var chatResponse = await GetChatBySessionIdAsync(sessionId);
            
            // A missing chat or a failed lookup passes the lookup's code and error through
            // unchanged.
            if (chatResponse.HttpCode != HttpResponseCode.AOk || chatResponse.Result == null)
            {
                return new Response<IEnumerable<AChatMessage>>() 
                { 
                    HttpCode = chatResponse.HttpCode, 
                    ErrorInfo = chatResponse.ErrorInfo 
                };
            }

            // Critical: Ensure all pending messages are persisted so context is available for the prompt
            await chatMessageBulkWriter.FlushAsync();

            using (var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection())
            {
                var filter = new PersistableFilterBase()
                {
                    WhereClause = $"\"ChatId\" = '{chatResponse.Result.Id}'",
                    MaxItems = count
                };
            
                filter.OrderByList.Add(new OrderBy("Timestamp", SortOrder.Descending));
                var messages = chatMessagePersister.Query(filter, connection);

                return new Response<IEnumerable<AChatMessage>> {HttpCode = HttpResponseCode.AOk, Result = messages};
            }
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<AChatMessage>> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    
    /// <summary>
    /// Returns up to count messages in time order from the start of the chat. With five stored
    /// messages and count 3, the first three are returned, oldest first.
    /// </summary>
    public async Task<Response<IEnumerable<AChatMessage>>> GetMessagesAsync(int count, Guid sessionId)
    {
        try
        {
            var chatResponse = await GetChatBySessionIdAsync(sessionId);
            
            if (chatResponse.HttpCode != HttpResponseCode.AOk || chatResponse.Result == null)
            {
                return new Response<IEnumerable<AChatMessage>>() 
                { 
                    HttpCode = chatResponse.HttpCode, 
                    ErrorInfo = chatResponse.ErrorInfo 
                };
            }

            // Critical: Ensure all pending messages are persisted so context is available for the prompt
            await chatMessageBulkWriter.FlushAsync();

            using (var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection())
            {
                var filter = new PersistableFilterBase()
                {
                    WhereClause = $"\"ChatId\" = '{chatResponse.Result.Id}'",
                    MaxItems = count
                };

                filter.OrderByList.Add(new OrderBy("Timestamp", SortOrder.Ascending));
                var messages = chatMessagePersister.Query(filter, connection);

                return new Response<IEnumerable<AChatMessage>> { HttpCode = HttpResponseCode.AOk, Result = messages };
            }
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<AChatMessage>> { HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message) };
        }
    }
    
    /// <summary>
    /// Returns at most one message: the newest from the bot when source is Bot, otherwise the
    /// newest from a user or developer role.
    /// </summary>
    public async Task<Response<IEnumerable<AChatMessage>>> GetLastMessageByRoleAsync(Guid sessionId, MessageSource source)
    {
        try
        {
            var chatResponse = await GetChatBySessionIdAsync(sessionId);
            
            if (chatResponse.HttpCode != HttpResponseCode.AOk || chatResponse.Result == null)
            {
                return new Response<IEnumerable<AChatMessage>>() 
                { 
                    HttpCode = chatResponse.HttpCode, 
                    ErrorInfo = chatResponse.ErrorInfo 
                };
            }

            // Critical: Ensure all pending messages are persisted so context is available for the prompt
            await chatMessageBulkWriter.FlushAsync();

            using (var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection())
            {
                string messageFilterCriteria = source == MessageSource.Bot
                    ? "\"Role\" = 'assistant'"
                    : "\"Role\" = 'user' OR \"Role\" = 'developer'";

                // The parentheses keep the OR of the two roles inside the ChatId condition;
                // without them, matching rows from other chats would qualify.
                var filter = new PersistableFilterBase()
                {
                    WhereClause = $"\"ChatId\" = '{chatResponse.Result.Id}' AND ({messageFilterCriteria})",
                    MaxItems = 1
                };

                filter.OrderByList.Add(new OrderBy("Timestamp", SortOrder.Descending));
                var messages = chatMessagePersister.Query(filter, connection);

                return new Response<IEnumerable<AChatMessage>> { HttpCode = HttpResponseCode.AOk, Result = messages };
            }
        }
        catch (Exception ex)
        {
            return new Response<IEnumerable<AChatMessage>> { HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message) };
        }
    }
    
    /// <summary>
    /// Delegates to GetRecentMessagesAsync with a fixed count of 100, so the result is at most 100
    /// messages, newest first.
    /// </summary>
    public async Task<Response<IEnumerable<AChatMessage>>> GetRecentMessagesByTokenCountAsync(int maxTokenCount, Guid sessionId)
    {
        var messages = await GetRecentMessagesAsync(100, sessionId);
        return messages;
    }
    
    /// <summary>
    /// Delegates to GetRecentMessagesAsync, so the result is the count newest messages of the
    /// session.
    /// </summary>
    public async Task<Response<IEnumerable<AChatMessage>>> GetMessagesBySimilarityAsync(string queryText, int count, Guid sessionId)
    {
        var messages = await GetRecentMessagesAsync(count, sessionId);
        return messages;
    }

    /// <summary>
    /// Returns a successful response with an empty sequence.
    /// </summary>
    public async Task<Response<IEnumerable<ChatRunningSummary>>> GetSummaryBySimilarityAsync(string queryText,
        string userId, int count = 5)
    {
        return new Response<IEnumerable<ChatRunningSummary>>
        {
            HttpCode = HttpResponseCode.AOk,
            Result = Enumerable.Empty<ChatRunningSummary>()
        };
    }

    /// <summary>
    /// Flushes first because a message saved through the writer may still be queued and not yet in
    /// the table.
    /// </summary>
    public async Task<Response<AChatMessage>> GetMessageById(Guid id)
    {
        try
        {
            // Flush any pending messages to ensure they're available for loading
            await chatMessageBulkWriter.FlushAsync();
            
            using var connection = chatMessagePersister.DbInfo.CreateAndOpenConnection();
            
            var message = chatMessagePersister.Load(id, connection);
            
            if (message == null)
            {
                return new Response<AChatMessage> {HttpCode = HttpResponseCode.ResourceNotFound, ErrorInfo = new ErrorInfo("Message not found")};
            }
            
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.AOk, Result = message};
        }
        catch (Exception ex)
        {
            return new Response<AChatMessage> {HttpCode = HttpResponseCode.GeneralServerError, ErrorInfo = new ErrorInfo(ex.Message)};
        }
    }
    

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Synchronously flushes the shared writer for the current tenant so its queued messages reach
    /// the database. The writer stays in the static cache for other instances. _disposed is set
    /// only on the disposing path, so a call with false leaves it unset.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                if (chatMessageBulkWriterStore.TryGet(TenantContext.TenantName, out var sharedWriter))
                {
                    sharedWriter.FlushAsync().GetAwaiter().GetResult();
                }
                
                _disposed = true;
            }
        }
    }

    #endregion
}
