/*
 * Serves the authenticated api/Chat HTTP endpoints, which mostly hand work to a ChatManager and a
 * HelperAgentService and turn the Response objects they return into HTTP results. Many chat and
 * session actions pass the manager's HttpCode through BuildResponse to pick the status, while
 * others wrap whatever comes back in Ok. Prompt-agent sessions are built directly through
 * AiSessionFactoryServer, and outgoing messages go to a background task so the request returns at
 * once. Bot assistant endpoints read and write stored assistants through BotAssistantPersister,
 * matching records by bot type, channel and artifact path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Microsoft.AspNetCore.Mvc;
using Selmerel.ApiFramework.Services;
using Selmerel.TransferServiceSkeleton.Controllers;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.Transfer.Server.Chat;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceWebApi.Controllers
{
    /// <summary>
    /// Every route sits under api/Chat and needs an authenticated caller; with ApiController, a
    /// model that fails validation is answered with 400 before the action runs.
    /// </summary>
    [Route("api/Chat")]
    [Authorize]
    [ApiController]
    public class ChatController : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Both services are built in the constructor from Host and the assembly directory, so each
        /// controller instance gets its own pair.
        /// </summary>
        private readonly ChatManager _chatManager;
        private readonly HelperAgentService _helperAgentService;

        public ChatController(IProvidesHost tenantService,ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
            _chatManager = new ChatManager(Host);
            // The helper agent service is rooted at the directory that holds this assembly's file
            // on disk.
            var execDir = FilePath.GetDirectoryName(GetType().Assembly.Location, true);
            _helperAgentService = new HelperAgentService(execDir);
        }
        
        /// <summary>
        /// The manager's HttpCode picks the result through BuildResponse, so a Created code from
        /// the manager still goes out as 200.
        /// </summary>
        [HttpPost("Create/{sessionId}")]
        public async Task<ActionResult<Response<ChatDTO>>> CreateChat(Guid sessionId)
        {
            var response = await _chatManager.CreateChat(sessionId, CurrentUsername);
            return BuildResponse(response.HttpCode, response);
        }
        
        [HttpPost("End/{sessionId}")]
        public async Task<ActionResult<Response>> EndChatWithSessionId(Guid sessionId)
        {
            var response = await _chatManager.EndChatWithSessionIdAsync(sessionId, CurrentUsername);
            return BuildResponse(response.HttpCode, response);
        }

        /// <summary>
        /// The session id is a freshly generated Guid, and the caller only names the agent and
        /// client; the work runs synchronously and is wrapped in a completed Task, with HttpCode
        /// left unset on the Response.
        /// </summary>
        [HttpPost("CreateNewPromptAgentChat/{agentName}/{clientId}")]
        public Task<Response<AiSessionInfo>> CreateNewPromptAgentChat(string agentName, Guid clientId)
        {
            var sessionInfo = new AiSessionFactoryServer(Host).CreateAndSaveNewSession(Guid.NewGuid(), CurrentUsername, agentName, clientId);
            return Task.FromResult(new Response<AiSessionInfo>
            {
                Result = sessionInfo
            });
        }
        [HttpPost("CreateNewPromptAgentTestChat/{clientId}")]
        public Task<Response<AiSessionInfo>> CreateTestAgentChat([FromBody]string templateString, Guid clientId)
        {
            var sessionFactory = new AiSessionFactoryServer(Host);
            // The raw request body is read as XML and converted into an AiTemplate, so a test
            // session runs an inline template instead of a named agent.
            var template = XmlConverter.XmlToClassObject<AiTemplate>(templateString);
            var sessionInfo = sessionFactory.CreateAndSaveNewTestSession(Guid.NewGuid(), CurrentUsername, template, clientId);
            return Task.FromResult(new Response<AiSessionInfo>
            {
                Result = sessionInfo
            });
        }
        
        /// <summary>
        /// Route values bind by name, so clientId coming before artifactPath in the URL does not
        /// clash with the parameter order; artifactPath fills one route segment.
        /// </summary>
        [HttpPost("Create/Job/{clientId}/{artifactPath}")]
        public async Task<ActionResult<Response<ChatDTO>>> CreateNewDeployedAgentChat(string artifactPath,Guid clientId)
        {
            var response = await _chatManager.CreateNewDeployedAgentChat(artifactPath, clientId, CurrentUsername);
            return BuildResponse(response.HttpCode, response);
        }

        [HttpPost("CreateDefaultAgentChat/{agentName}/{clientId}")]
        public async Task<ActionResult<Response<ChatDTO>>> CreateDefaultAgentChat(string agentName, Guid clientId)
        {
            var response = await _chatManager.CreateDefaultAgentChat(agentName, clientId, CurrentUsername);
            return BuildResponse(response.HttpCode, response);
        }
        
        [HttpGet("GetDefaultAgents")]
        public async Task<ActionResult<Response<IEnumerable<DefaultAgentDTO>>>> GetDefaultAgents()
        {
            // Because Result is read rather than awaited, a failure inside the manager's task
            // surfaces as an AggregateException.
            var response = _chatManager.GetDefaultAgents().Result;
            return BuildResponse(response.HttpCode, response);
        }

        [HttpPost("AddBuiltInAgent")]
        public async Task<ActionResult<Response<string>>> AddBuiltInAgent([FromBody] DefaultAgentAddDTO addDto)
        {
            // The agent is identified by the pair of agent path and project path from the body;
            // DefaultAgentExists below takes the same DTO to check the pair first.
            var response = _chatManager.AddBuiltInAgent(addDto.AgentPath, addDto.ProjectPath).Result;
            return BuildResponse(response.HttpCode, response);
        }

        [HttpPost("DefaultAgentExists")]
        public async Task<ActionResult<Response<bool>>> DefaultAgentExists([FromBody] DefaultAgentAddDTO addDto)
        {
            var response = _chatManager.DefaultAgentExists(addDto.AgentPath, addDto.ProjectPath).Result;
            return BuildResponse(response.HttpCode, response);
        }

        [HttpGet("Get/{chatId}")]
        public async Task<ActionResult<Response<ChatDTO>>> GetChat(Guid chatId)
        {
            // Unlike the BuildResponse actions, any returned value goes out with 200, and the
            // outcome is carried inside the Response body.
            var chat = await _chatManager.GetChatByIdAsync(chatId);
            return Ok(chat);
        }

        [HttpGet("GetSession/{sessionId}")]
        public async Task<ActionResult<Response<ChatDTO>>> GetChatBySessionId(Guid sessionId)
        {
            var chat = await _chatManager.GetChatBySessionIdAsync(sessionId);
            return Ok(chat);
        }

        /// <summary>
        /// The user comes from the route value, not from CurrentUsername, so any user id can be
        /// listed by an authenticated caller.
        /// </summary>
        [HttpGet("GetUserChats/{userId}")]
        public async Task<ActionResult<Response<ChatDTO>>> GetUserChat(string userId)
        {
            var chat = await _chatManager.GetChatsByUserIdAsync(userId);
            return Ok(chat);
        }

        [HttpDelete("Delete/{chatId}")]
        public async Task<ActionResult<Response<Dictionary<string, string>>>> DeleteChat(Guid chatId)
        {
            var response = await _chatManager.DeleteChatAsync(chatId);
            return Ok(response);
        }
        
        [HttpPost("SendMessage")]
        public async Task<ActionResult<Response<ChatMessageDTO>>> SendMessage(ChatMessageDTO messageContent)
        {
            // The message is processed on a thread-pool task that is not awaited, so AOk is
            // returned straight away; it means the message was accepted, not that it was handled.
            _ = Task.Run(() =>
            {
                TriggerGrpcServerFlow(messageContent);
            });
            var testMessage = new Response<ChatMessageDTO>();
            testMessage.HttpCode = HttpResponseCode.AOk;
            
            return BuildResponse(testMessage.HttpCode, testMessage);
        }

        /// <summary>
        /// With no await inside, the body runs synchronously on the Task.Run thread; any exception
        /// is written to Trace output and never reaches the HTTP caller.
        /// </summary>
        private async void TriggerGrpcServerFlow(ChatMessageDTO messageContent)
        {
            try
            {
                AiPythonTestScripts aiPythonTestScripts = new AiPythonTestScripts();
                aiPythonTestScripts.SendMessageIntegration(messageContent);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.ToString());
            }
        }
        
        [HttpPost("SaveMessage")]
        public async Task<ActionResult<Response<ChatMessageDTO>>> SaveNewMessage(ChatMessageDTO messageContent)
        {
            // Whatever UserId the client sent is replaced with the authenticated name before the
            // message is stored.
            messageContent.UserId = CurrentUsername;
            var newMessage = await _chatManager.SaveNewMessageAsync(messageContent);
            return Ok(newMessage);
        }
        
        [HttpPut("UpdateTitle")]
        public async Task<ActionResult<Response<ChatDTO>>> UpdateChatTitle(ChatTitleDTO chatTitleDTO)
        {
            var updatedChat = await _chatManager.UpdateChatTitleAsync(chatTitleDTO);
            return Ok(updatedChat);
        }

        [HttpGet("GetMessageById/{messageId}")]
        public async Task<ActionResult<Response<ChatMessageDTO>>> GetMessageById(Guid messageId)
        {
            var updatedChat = await _chatManager.GetMessageById(messageId);
            return Ok(updatedChat);
        }

        [HttpGet("GetAiGeneratedTitle")]
        public async Task<ActionResult<Response<string>>> GetAiGeneratedTitleAsync([FromQuery] string message)
        {
            // This placeholder is replaced by the manager's Response on success and only filled
            // with error details on failure.
            var response = new Response<string>();
            try
            {
                response = await _chatManager.GetAiGeneratedTitleAsync(message);
                return Ok(response);
            }
            catch (Exception e)
            {
                // The error Response is returned as the action's value, not through StatusCode, so
                // it goes out with status 200 and the failure is visible only in its fields.
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }
        [HttpGet("GetAiSessionInfo/{sessionId}")]
        public async Task<ActionResult<Response<AiSessionInfoDTO>>> GetAiSessionInfoBySessionId(Guid sessionId)
        {
            var response = await _chatManager.GetAiSessionInfoBySessionIdAsync(sessionId);
            return BuildResponse(response.HttpCode, response);
        }
        
        [HttpPost("HelperAgent/Add")]
        public ActionResult<Response<bool>> AddHelperAgent([FromBody] string templateJson)
        {
            // The service's HttpCode decides the status: GeneralServerError gives 500, BadRequest
            // gives 400, and every other code gives 200.
            var result = _helperAgentService.AddHelperAgent(templateJson);
            if (result.HttpCode == HttpResponseCode.GeneralServerError)
            {
                return StatusCode(500, result);
            }
            if(result.HttpCode == HttpResponseCode.BadRequest)
            {
                return BadRequest(result);
            }
            return Ok(result);
        }

        [HttpGet("HelperAgent/Download")]
        public ActionResult DownloadHelperAgentDb()
        {
            // The service returns a nullable tuple of bytes, content type and file name; null
            // becomes a 404 with an error Response, otherwise the bytes are sent as a file result
            // under that name.
            var file = _helperAgentService.DownloadHelperAgentDb();
            if (file == null)
                return NotFound(new Response<bool>
                {
                    ErrorInfo = new ErrorInfo("Helper agent database not found"),
                    HttpCode = HttpResponseCode.ResourceNotFound
                });
            return File(file.Value.bytes, file.Value.contentType, file.Value.fileName);
            
        }

        [HttpDelete("HelperAgent/Delete/{agentName}")]
        public ActionResult<Response<bool>> DeleteHelperAgent(string agentName)
        {
            // The service's Response is returned as the value, so the HTTP status is 200 whatever
            // HttpCode it carries.
            return _helperAgentService.DeleteHelperAgent(agentName);
        }
        
        [HttpPost("UpdateBotAssistant")]
        public ActionResult<Response<bool>> UpdateBotAssistant([FromBody] BotAssistant botAssistant)
        {
            var persister = new BotAssistantPersister(Server);
            try
            {
                // AppId is always derived on the server from BotType, overwriting any value the
                // client sent.
                botAssistant.AppId = BotHelpers.GetAppIdByBotType(botAssistant.BotType);
                // A stored record matches when BotType and BotChannel are both equal; its Id is
                // copied onto the incoming object so UpdateAssistant replaces it. For example, a
                // stored assistant with the same type and channel and Id 7 turns this request into
                // an update of record 7, otherwise a new record is saved.
                var existingAssistant = persister.GetAssistants().FirstOrDefault(a => a.BotType == botAssistant.BotType && a.BotChannel == botAssistant.BotChannel);
                if (existingAssistant != null)
                {
                    botAssistant.Id = existingAssistant.Id;
                    persister.UpdateAssistant(botAssistant);
                }
                else
                {
                    persister.SaveAssistant(botAssistant);
                }
                
                return Ok(new Response<bool> { Result = true, HttpCode = HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                // Any exception from the lookup, update or save becomes a 500 carrying the
                // exception in ErrorInfo.
                return StatusCode(500, new Response<bool>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }
        
        /// <summary>
        /// The template at ArtifactPath is checked against BotChannel.Teams whatever the
        /// assistant's own channel is; if the verifier reports any messages, their texts are joined
        /// one per line into a single exception.
        /// </summary>
        private void VerifyBotAssistant(BotAssistant botAssistant)
        {
            var loader = new AiTemplateLoader(Host);
            var template = loader.LoadTemplateDocument(botAssistant.ArtifactPath);
            var verifier = new AiTemplateVerifierForBot(template, BotChannel.Teams);
            verifier.Verify();
            if (verifier.Messages.Any())
            {
                throw new Exception(string.Join(Environment.NewLine, verifier.Messages.Select(m => m.Value.MessagesText)));
            }
        }

        /// <summary>
        /// Nothing changes unless an assistant of this BotType is already stored; otherwise every
        /// non-null active Teams session is set to AgentChanged.
        /// </summary>
        private void MarkExistingSessions(BotAssistant botAssistant)
        {
            var persister = new BotAssistantPersister(Server);
            var existingAssistant = persister.GetBotAssistantByType(botAssistant.BotType);
            if(existingAssistant == null)
                return;
            
            var botSessionPersister = new BotConversationSessionPersister(Server.DbInfo);
            // One write connection serves both the read of active sessions and every update, and
            // the using declaration disposes it when the method returns.
            using var connection = botSessionPersister.DbInfo.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            var sessions = botSessionPersister.GetActiveSessionInfo(BotChannel.Teams, connection, null);
            foreach (var session in sessions)
            {
                if(session == null)
                    continue;
                session.Status = AiSessionStatus.AgentChanged;
                botSessionPersister.Update(session, connection, null);
            }
        }
        
        [HttpPost("UpdateBotAssistants")]
        public ActionResult<Response<bool>> UpdateBotAssistants([FromBody] List<BotAssistant> botAssistants)
        {
            // Active sessions are marked once per incoming assistant, before any stored assistant
            // is deleted, updated or saved.
            botAssistants.ForEach(MarkExistingSessions);
            
            var persister = new BotAssistantPersister(Server);
            try
            {
                // An empty list returns success and leaves the stored assistants as they are.
                if (botAssistants == null || botAssistants.Count == 0)
                {
                    return Ok(new Response<bool> { Result = true, HttpCode = HttpResponseCode.AOk });
                }
                
                // The first item's BotType and BotChannel pick which stored assistants take part;
                // the other items' type and channel are not used for that selection.
                var botType = botAssistants.First().BotType;
                var botChannel = botAssistants.First().BotChannel;
                
                var existingAssistants = persister.GetAssistants().Where(a => a.BotType == botType && a.BotChannel == botChannel).ToList();

                foreach (var existingAssistant in existingAssistants)
                {
                    // A stored assistant is kept only if some incoming item has a non-blank
                    // ArtifactPath equal to its own. For example, stored paths A and B with
                    // incoming A and C delete B, update A and save C as new.
                    var isStillPresent = botAssistants.Any(incoming =>
                        !string.IsNullOrWhiteSpace(incoming.ArtifactPath) && 
                        incoming.ArtifactPath == existingAssistant.ArtifactPath);

                    if (!isStillPresent)
                    {
                        persister.DeleteAssistantById(existingAssistant.Id);
                    }
                }

                // Update or insert incoming assistants
                foreach (var botAssistant in botAssistants.Where(a => 
                    !string.IsNullOrWhiteSpace(a.ArtifactPath)))
                {
                    botAssistant.AppId = BotHelpers.GetAppIdByBotType(botAssistant.BotType);
                    // existingAssistants was read before the deletions, but only paths that are
                    // still present can match here, so a deleted record is never updated.
                    var existingAssistant = existingAssistants.FirstOrDefault(a => a.ArtifactPath == botAssistant.ArtifactPath);
                    if (existingAssistant != null)
                    {
                        
                        botAssistant.Id = existingAssistant.Id;
                        persister.UpdateAssistant(botAssistant);
                    }
                    else
                    {
                        persister.SaveAssistant(botAssistant);
                    }
                }

                return Ok(new Response<bool> { Result = true, HttpCode = HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                return StatusCode(500, new Response<bool>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }

        /// <summary>
        /// Every assistant is verified even after a failure, so all problems come back together in
        /// one AggregateException instead of stopping at the first.
        /// </summary>
        private void VerifyBotAssistants(List<BotAssistant> botAssistants)
        {
            var exceptions = new List<Exception>();
            foreach (var botAssistant in botAssistants)
            {
                try
                {
                    VerifyBotAssistant(botAssistant);
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }
            }

            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }
        }

        [HttpGet("LoadBotAssistant")]
        public ActionResult<Response<BotAssistant>> LoadBotAssistant()
        {
            try
            {
                var assistants = new BotAssistantPersister(Server).GetAssistants();
                // The first stored assistant of any type or channel is returned; when there is
                // none, the status is still 200 and the Response's HttpCode says ResourceNotFound.
                var botAssistant = assistants?.FirstOrDefault();
                return Ok(new Response<BotAssistant> { Result = botAssistant, HttpCode = botAssistant == null ? HttpResponseCode.ResourceNotFound : HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                return StatusCode(500, new Response<BotAssistant>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }

        /// <summary>
        /// Builds a standardized ActionResult with proper status code and consistent response format
        /// </summary>
        /// <param name="httpCode">The HTTP response code</param>
        /// <param name="response">The response object to return</param>
        /// <returns>Properly configured ObjectResult with correct status code</returns>
        private ObjectResult BuildResponse(HttpResponseCode httpCode, object response)
        {
            // Created is sent as 200 rather than 201, and any code other than the four listed
            // becomes 500.
            return httpCode switch
            {
                HttpResponseCode.AOk => Ok(response),
                HttpResponseCode.Created => Ok(response),
                HttpResponseCode.BadRequest => BadRequest(response),
                HttpResponseCode.ResourceNotFound => NotFound(response),
                _ => StatusCode(500, response)
            };
        }
        
        [HttpGet("LoadBotAssistants")]
        public ActionResult<Response<List<BotAssistant>>> LoadBotAssistants()
        {
            var persister = new BotAssistantPersister(Server);
            try
            {
                // The whole store is listed in one call, with no filter by type or channel.
                var assistants = persister.GetAssistants().ToList();
                return Ok(new Response<List<BotAssistant>> { Result = assistants, HttpCode = HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                return StatusCode(500, new Response<List<BotAssistant>>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }
        
        [HttpGet("LoadBotAssistantByType/{botType}")]
        public ActionResult<Response<BotAssistant>> LoadBotAssistantByType(BotType botType)
        {
            var persister = new BotAssistantPersister(Server);
            try
            {
                // The first stored assistant of this type is taken across all channels; when there
                // is none, a bare 404 with no Response body is returned.
                var assistant = persister.GetAssistants().FirstOrDefault(a => a.BotType == botType);
                if (assistant == null)
                {
                    return NotFound();
                }
                return Ok(new Response<BotAssistant> { Result = assistant, HttpCode = HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                return StatusCode(500, new Response<BotAssistant>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }
        
        [HttpDelete("DeleteBotAssistant/{id}")]
        public ActionResult<Response<bool>> DeleteBotAssistantById(long id)
        {
            var persister = new BotAssistantPersister(Server);
            try
            {
                // A success result means only that DeleteAssistantById returned without throwing.
                persister.DeleteAssistantById(id);
                return Ok(new Response<bool> { Result = true, HttpCode = HttpResponseCode.AOk });
            }
            catch (Exception e)
            {
                return StatusCode(500, new Response<bool>
                {
                    ErrorInfo = new ErrorInfo(e),
                    HttpCode = HttpResponseCode.GeneralServerError
                });
            }
        }
    }
}
