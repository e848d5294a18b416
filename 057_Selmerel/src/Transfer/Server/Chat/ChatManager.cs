/*
 * Exposes chat operations to the server layer. It turns ChatService results, and a few direct
 * store and directory calls, into Response objects for callers. Most methods run their work
 * through ExecuteAsync, which turns any thrown exception into a GeneralServerError response.
 * Inside that wrapper, a service failure is passed on with its code and error info, and a success
 * is mapped from domain Chat and AChatMessage objects to DTOs. Default-agent methods work
 * synchronously against AiFlowServerDirectoryHelper and return completed tasks. Session-level
 * calls use the JaldaLinContext of TenantContext.TenantName.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Transfer.Server.Chat;
public class ChatManager
{
    /// <summary>
    /// Created once per manager from the host and shared by every method that goes through the chat
    /// service.
    /// </summary>
    private readonly ChatService _chatService;

    public ChatManager(IServerComponentHost host)
    {
        _chatService = new ChatService(host);
    }

    public async Task<Response<ChatDTO>> CreateChat(Guid sessionId, string? userId = null)
    {
        var response = await ExecuteAsync(async () =>
        {
            var resp = await _chatService.CreateChatWithSessionAsync(sessionId, userId, false);
            // Any code other than AOk counts as failure, and its code and error info are copied
            // unchanged. On success the code is rewritten, so a service AOk reaches the caller as
            // Created.
            if (resp.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatDTO>
                {
                    HttpCode = resp.HttpCode,
                    ErrorInfo = resp.ErrorInfo
                };
            }
            return new Response<ChatDTO>
            {
                HttpCode = HttpResponseCode.Created,
                Result = MapChatToChatDTO(resp.Result!)
            };
        });
        return response;
    }

    public async Task<Response> EndChatWithSessionIdAsync(Guid sessionId, string? userId = null)
    {
        var response = await ExecuteAsync(async () =>
        {
            var resp = new Response();
            
            try
            {
                // The session store used is the one of the current tenant's context, not one
                // passed in by the caller.
                var appContext = JaldaLinContext.GetInstance(TenantContext.TenantName);
                var aiSessionInfoService = SessionInfoServiceFactory.Create(appContext.DbInfo);
                AiSessionInfo sessionInfo = aiSessionInfoService.GetSessionInfo(sessionId);

                // Only a session with a job id has something to stop. Without one, ErrorInfo is
                // set but HttpCode keeps the Response default, and no job is touched.
                if (sessionInfo.AiAgentJobId != null)
                {
                    long jobId = sessionInfo.AiAgentJobId.GetValueOrDefault();
                    // Termination is requested in the name of the given userId; a null userId goes
                    // into UserInfo as is.
                    await appContext.ProxyAsync.TerminateJobAsync(jobId, new UserInfo(userId));
                    resp.HttpCode = HttpResponseCode.AOk;
                }
                else
                {
                    resp.ErrorInfo = new ErrorInfo("No job was found against sessionId: " + sessionId.ToString());
                }

                return resp;
            }
            catch (Exception ex) 
            {
                // Exceptions are caught here rather than in ExecuteAsync. They keep the full
                // exception in ErrorInfo, and they get neither the GeneralServerError code nor the
                // Error response type.
                resp.ErrorInfo = new ErrorInfo(ex);
            }

            return resp;
        });
        return response;
    }

    /// <summary>
    /// Runs synchronously and wraps the result in a completed task. A failure leaves Result null
    /// and sets only ErrorInfo.
    /// </summary>
    public Task<Response<IEnumerable<DefaultAgentDTO>>> GetDefaultAgents()
    {
        var response = new Response<IEnumerable<DefaultAgentDTO>>();
        
        try
        {
            var directoryServerHelper = new AiFlowServerDirectoryHelper();
            var flows = directoryServerHelper.GetDefaultAiAgentNames();
            response.Result = flows;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        
        return Task.FromResult(response);
    }

    public Task<Response<string>> AddBuiltInAgent(string agentPath, string projectPath)
    {
        var response = new Response<string>();
        
        try
        {
            var defaultAgentInfo = DefaultAiAgentInfoGenerator.Generate(agentPath, projectPath);
            
            var directoryServerHelper = new AiFlowServerDirectoryHelper();
            directoryServerHelper.AddFlow(defaultAgentInfo);
            // The message tells the caller that a server rebuild is needed before the added agent
            // is used.
            response.Result = $@"Agent was successfully added to the Default Agents List. Please rebuild the server to apply the changes.";
        }
        catch (Exception ex)
        {
            // On failure Result still holds a readable text, next to the exception and
            // GeneralServerError. Callers must check ErrorInfo or HttpCode, not whether Result is
            // null.
            response.Result = "Failed to add the agent to the Default Agents List.";
            response.ErrorInfo = new ErrorInfo(ex);
            response.HttpCode = HttpResponseCode.GeneralServerError;
        }
        
        return Task.FromResult(response);
    }

    public Task<Response<bool>> DefaultAgentExists(string agentPath, string projectPath)
    {
        var response = new Response<bool>();

        try
        {
            // The lookup key comes from the agent and project path pair through
            // GetValidArtifactNamespace. AddBuiltInAgent passes the same pair to Generate.
            var flowKey = DefaultAiAgentInfoGenerator.GetValidArtifactNamespace(agentPath, projectPath);
            var directoryServerHelper = new AiFlowServerDirectoryHelper();
            response.Result = directoryServerHelper.FlowExists(flowKey);
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }

        return Task.FromResult(response);
    }

    /// <summary>
    /// Not wrapped in ExecuteAsync: its own catch stores the full exception in ErrorInfo and leaves
    /// HttpCode unset. Unlike the other create methods, failure is judged by ResponseType, not by
    /// HttpCode.
    /// </summary>
    public async Task<Response<ChatDTO>> CreateDefaultAgentChat(string agentResourcePath, Guid clientId, string? userName = null)
    {
        var response = new Response<ChatDTO>();
        
        try
        {
            var appContext = JaldaLinContext.GetInstance(TenantContext.TenantName);
            var aiSessionFactory = new AiSessionFactoryServer(appContext);
            // The agent definition is read from the directory by its resource path before the chat
            // is created.
            var agentDetails = new AiFlowServerDirectoryHelper().ReadFlow(agentResourcePath);
            // When no user name is given, the current user's name is used. A failed service
            // result (an error code or error info) is passed through; otherwise Created is set.
            var chatResponse = await _chatService.CreateChatForDefaultAgentInfoAsync(agentDetails, clientId, userName ?? UserInfo.CurrentUser.UserName);
            if (chatResponse.ResponseType != CommandResponseType.Success)
            {
                response.HttpCode = chatResponse.HttpCode;
                response.ErrorInfo = chatResponse.ErrorInfo;
                return response;
            }
            // The service already returns a ChatDTO, so no mapping step is applied here.
            response.Result = chatResponse.Result;
            response.HttpCode = HttpResponseCode.Created;
        }
        catch (Exception ex)
        {
            response.ErrorInfo = new ErrorInfo(ex);
        }
        
        return response;
    }

    public async Task<Response<ChatDTO>> CreateNewDeployedAgentChat(string artifactPath, Guid clientId, string? userId = null)
    {
        var response = await ExecuteAsync(async () =>
        {
            // Same flow as CreateChat, but the chat is built from a deployed artifact path and a
            // client id instead of an existing session.
            var resp = await _chatService.CreateChat(artifactPath, clientId, userId);
            if (resp.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatDTO>
                {
                    HttpCode = resp.HttpCode,
                    ErrorInfo = resp.ErrorInfo
                };
            }
            return new Response<ChatDTO>
            {
                HttpCode = HttpResponseCode.Created,
                Result = MapChatToChatDTO(resp.Result!)
            };
        });
        return response;
    }

    public async Task<Response<ChatDTO>> UpdateChatTitleAsync(ChatTitleDTO chatTitleDTO)
    {
        var response = await ExecuteAsync(async () =>
        {
            
            var resp = await _chatService.UpdateChatTitleAsync(chatTitleDTO.ChatId, chatTitleDTO.Title);
            if (resp.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatDTO>
                {
                    HttpCode = resp.HttpCode,
                    ErrorInfo = resp.ErrorInfo
                };
            }
            // Success carries no explicit HttpCode, so the Response default stays, unlike the
            // create methods, which set Created.
            return new Response<ChatDTO>
            {
                Result = MapChatToChatDTO(resp.Result!)
            };
        });
        return response;
    }

    public async Task<Response<Dictionary<string, string>>> DeleteChatAsync(Guid chatId)
    {
        var response = await ExecuteAsync(async () =>
        {
            var resp = await _chatService.DeleteChatAsync(chatId);
            if (resp.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<Dictionary<string, string>>
                {
                    HttpCode = resp.HttpCode,
                    ErrorInfo = resp.ErrorInfo
                };
            }
            // Only the id is echoed back in the default hyphenated Guid format. For example,
            // 1b4e28ba-2fa1-11d2-883f-0016d3cca427 comes back as {"chatId":
            // "1b4e28ba-2fa1-11d2-883f-0016d3cca427"}.
            return new Response<Dictionary<string, string>>
            {
                Result = new Dictionary<string, string>() { {"chatId", chatId.ToString()} }
            };
        });
        return response;
    }

    public async Task<Response<IEnumerable<ChatDTO>>> GetChatsByUserIdAsync(string userId)
    {
        var response = await ExecuteAsync(async () =>
        {
            var result = await _chatService.GetChatsByUserIdAsync(userId);
            if (result.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<IEnumerable<ChatDTO>>
                {
                    HttpCode = result.HttpCode,
                    ErrorInfo = result.ErrorInfo
                };
            }
            // Each chat is mapped, messages included, and collected into a list at once. Mapping
            // errors therefore surface inside ExecuteAsync, not later when the caller enumerates.
            var chatDTOs = result.Result!.Select(MapChatToChatDTO).ToList();
            return new Response<IEnumerable<ChatDTO>>
            {
                Result = chatDTOs
            };
        });
        return response;
    }

    public async Task<Response<ChatDTO>> GetChatByIdAsync(Guid chatId)
    {
        var response = await ExecuteAsync(async () =>
        {
            var result = await _chatService.GetChatAsync(chatId);
            if (result.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatDTO>
                {
                    HttpCode = result.HttpCode,
                    ErrorInfo = result.ErrorInfo
                };
            }
            var fetchedChat = MapChatToChatDTO(result.Result!);
            return new Response<ChatDTO>
            {
                Result = fetchedChat
            };
        });
        return response;
    }

    public async Task<Response<ChatDTO>> GetChatBySessionIdAsync(Guid sessionId)
    {
        var response = await ExecuteAsync(async () =>
        {
            var result = await _chatService.GetChatBySessionIdAsync(sessionId);
            if (result.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatDTO>
                {
                    HttpCode = result.HttpCode,
                    ErrorInfo = result.ErrorInfo
                };
            }
            var fetchedChat = MapChatToChatDTO(result.Result!);
            return new Response<ChatDTO>
            {
                Result = fetchedChat
            };
        });
        return response;
    }

    public async Task<Response<ChatMessageDTO>> SaveNewMessageAsync(ChatMessageDTO chatMessageDTO)
    {
        var response = await ExecuteAsync(async () =>
        {
            // The DTO goes to the service as received, and the stored message it returns is mapped
            // back, so fields the service fills in reach the caller.
            var resp = await _chatService.SaveNewMessage(chatMessageDTO);
            if (resp.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatMessageDTO>
                {
                    HttpCode = resp.HttpCode,
                    ErrorInfo = resp.ErrorInfo
                };
            }
            return new Response<ChatMessageDTO>
            {
                Result = MapChatMessageToChatMessageDTO(resp.Result!)
            };
        });
        return response;
    }

    public async Task<Response<ChatMessageDTO>> GetMessageById(Guid id)
    {
        var response = await ExecuteAsync(async () =>
        {
            var result = await _chatService.GetMessageById(id);
            if (result.HttpCode != HttpResponseCode.AOk)
            {
                return new Response<ChatMessageDTO>
                {
                    HttpCode = result.HttpCode,
                    ErrorInfo = result.ErrorInfo
                };
            }
            var chatMessageDTO = MapChatMessageToChatMessageDTO(result.Result!);
            return new Response<ChatMessageDTO>
            {
                Result = chatMessageDTO
            };
        });
        return response;
    }

    public async Task<Response<string>> GetAiGeneratedTitleAsync(string message)
    {
        var response = await ExecuteAsync(async () =>
        {
            var response = new Response<string>();

            // A new registry is built on every call, and its summarization client makes the title
            // from the message text. Exceptions from this call reach ExecuteAsync and become
            // GeneralServerError.
            var registry = new LlmClientRegistry(new(), false);
            var llmClient = registry.SummarizationClient;
            response.Result = await llmClient.GetTitleAsync(message);
            return response;
        });
        return response;
    }

    public async Task<Response<AiSessionInfoDTO>> GetAiSessionInfoBySessionIdAsync(Guid sessionId)
    {
        var response = await ExecuteAsync(async () =>
        {
            var response = new Response<AiSessionInfoDTO>();

            try
            {
                var appContext = JaldaLinContext.GetInstance(TenantContext.TenantName);
                var persister = new AiSessionInfoPersister(appContext?.DbInfo);

                // The connection is opened here and disposed by the using block, even when Load
                // throws.
                using (IDbConnection conn = appContext.CreateAndOpenConnection())
                {
                    var sessionInfo = persister.Load(sessionId, connection: conn);

                    // A missing session gives a ResourceNotFound result, not an exception.
                    if (sessionInfo is null)
                    {
                        response.ErrorInfo = new ErrorInfo(errorText: $"No session found with sessionId: {sessionId}");
                        response.HttpCode = HttpResponseCode.ResourceNotFound;
                    }
                    else
                    {
                        response.Result = MapToAiSessionInfo(sessionInfo);
                        response.HttpCode = HttpResponseCode.AOk;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch sets GeneralServerError and keeps the full exception, so
                // ExecuteAsync's handler only sees errors raised outside this try.
                response.ErrorInfo = new ErrorInfo(ex);
                response.HttpCode = HttpResponseCode.GeneralServerError;
            }

            return response;
        });
        return response;
    }

    /// <summary>
    /// Turns any exception from action into an Error response with GeneralServerError and only the
    /// exception message. Responses the action returns, failed or not, pass through untouched.
    /// </summary>
    private async Task<Response<T>> ExecuteAsync<T>(Func<Task<Response<T>>> action)
    {
        try
        {
            return await action();
        }
        catch (Exception ex)
        {
            return CreateErrorResponse<T>(HttpResponseCode.GeneralServerError, ex.Message);
        }
    }

    /// <summary>
    /// Non-generic twin of the wrapper above, for methods that return a plain Response.
    /// </summary>
    private async Task<Response> ExecuteAsync(Func<Task<Response>> action)
    {
        try
        {
            return await action();
        }
        catch (Exception ex)
        {
            return CreateErrorResponse(HttpResponseCode.GeneralServerError, ex.Message);
        }
    }

    /// <summary>
    /// Sets ResponseType to Error. Failure responses built elsewhere in this class set only
    /// HttpCode and ErrorInfo.
    /// </summary>
    private Response CreateErrorResponse(HttpResponseCode httpCode, string errorMessage)
    {
        return new Response
        {
            HttpCode = httpCode,
            ErrorInfo = new ErrorInfo(errorMessage),
            ResponseType = CommandResponseType.Error
        };
    }

    private Response<T> CreateErrorResponse<T>(HttpResponseCode httpCode, string errorMessage)
    {
        return new Response<T>
        {
            HttpCode = httpCode,
            ErrorInfo = new ErrorInfo(errorMessage),
            ResponseType = CommandResponseType.Error
        };
    }

    /// <summary>
    /// Copies the fields one to one and maps Messages at once with Select and ToList, so a null
    /// Messages collection throws ArgumentNullException.
    /// </summary>
    private ChatDTO MapChatToChatDTO(Chat chat)
    {
        return new ChatDTO
        {
            Id = chat.Id,
            Title = chat.Title,
            CreatedAt = chat.CreatedAt,
            LastUpdated = chat.LastUpdated,
            UserId = chat.UserId,
            SessionId = chat.SessionId,
            AiAgentJobId = chat.AiAgentJobId,
            Messages = chat.Messages.Select(MapChatMessageToChatMessageDTO).ToList(),
            IsDeployedAgentChat = chat.IsDeployedAgentChat
        };
    }

    private ChatMessageDTO MapChatMessageToChatMessageDTO(AChatMessage aChatMessage)
    {
        return new ChatMessageDTO
        {
            Id = aChatMessage.Id,
            ChatId = aChatMessage.ChatId,
            Content = aChatMessage.Content,
            Role = aChatMessage.Role,
            Timestamp = aChatMessage.Timestamp,
            ContentType = aChatMessage.ContentType,
            MessageType = aChatMessage.MessageType,
        };
    }

    /// <summary>
    /// Renames fields as it copies them: Id becomes SessionId, User becomes UserId, and AgentName
    /// becomes Title. IsDeployedAgentChat is true only for AiSessionType.Deployed; every other
    /// session type gives false.
    /// </summary>
    private AiSessionInfoDTO MapToAiSessionInfo(AiSessionInfo sessionInfo)
    {
        return new AiSessionInfoDTO
        {
            SessionId = sessionInfo.Id,
            UserId = sessionInfo.User,
            Title = sessionInfo.AgentName,
            AiAgentJobId = sessionInfo.AiAgentJobId,
            TraceSessionId = sessionInfo.TraceSessionId,
            IsDeployedAgentChat = sessionInfo.SessionType == AiSessionType.Deployed,
            AgentType = sessionInfo.AgentType,
        };
    }
}
