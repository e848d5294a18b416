/*
 * Serves the voice endpoints for phone calls. An incoming-call request body is handed to the
 * call-answering service together with a per-tenant callback base URL. Callback posts are parsed
 * as cloud events and logged to the console. A WebSocket endpoint echoes audio traffic back to the
 * sender, dropping text messages whose audio data is marked silent.
 */
using Selmerel.ApiFramework;
using Selmerel.AiService.Services;
using Azure.Communication.CallAutomation;
using Azure.Messaging;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Selmerel.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebSockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [ApiController]
    [Route("voice")]
    public class AiVoiceController : ApiControllerBase
    {
        private readonly ICallAnsweringService callAnsweringService;

        public AiVoiceController(ICallAnsweringService callAnsweringService)
        {
            this.callAnsweringService = callAnsweringService;
        }

        /// <summary>
        /// Scheme, host and path base of the current request, with no trailing slash; it is the
        /// start of the callback base URL built in IncomingCall.
        /// </summary>
        public string BaseUri => $"{Request.Scheme}://{Request.Host}{Request.PathBase}";

        /// <summary>
        /// The route template of this controller ("voice"), under which the call callbacks and the
        /// media socket are served.
        /// </summary>
        private string LocalRoutePrefix => GetType().GetCustomAttribute<RouteAttribute>()?.Template;

        [AllowAnonymous]
        [HttpPost("incomingCall")]
        public async Task<IActionResult> IncomingCall()
        {
            using var reader = new StreamReader(Request.Body);
            var body = await reader.ReadToEndAsync();

            // The callback base is BaseUri, the tenant name and the route prefix joined by
            // slashes, with a trailing slash, so for tenant t it ends in /t/voice/.
            var callbackUriHost = $"{BaseUri}/{TenantContext.TenantName}/{this.LocalRoutePrefix}/";
            var result = await callAnsweringService.AnswerIncomingAsync(body, callbackUriHost);
            // A null result from the service still answers 200, just with no body.
            return result is not null ? Ok(result) : Ok();
        }

        [AllowAnonymous]
        [HttpPost("callbacks/{contextId:guid}")]
        public async Task<IActionResult> Callbacks([FromRoute] Guid contextId, [FromQuery] string callerId)
        {
            using var reader = new StreamReader(Request.Body);
            var requestContent = await reader.ReadToEndAsync();

            // With validation on, events missing required CloudEvent attributes make parsing
            // throw, and nothing here catches that. Each valid event is parsed into its typed
            // call-automation event and only logged, and the reply is 200 once all are logged.
            var cloudEvents = CloudEvent.ParseMany(BinaryData.FromString(requestContent), skipValidation: false);
            foreach (var cloudEvent in cloudEvents)
            {
                var parsedEvent = CallAutomationEventParser.Parse(cloudEvent);
                Console.WriteLine($"Event received (context {contextId}): {Newtonsoft.Json.JsonConvert.SerializeObject(parsedEvent, Newtonsoft.Json.Formatting.Indented)}");
            }

            return Ok();
        }

        [AllowAnonymous]
        [HttpGet("ws")]
        public async Task<IActionResult> WebSocket()
        {
            var webSocketManager = HttpContext.WebSockets;
            // Plain HTTP requests get 400; only WebSocket upgrade requests are accepted.
            if (!webSocketManager.IsWebSocketRequest)
            {
                return BadRequest("Expected a WebSocket request");
            }

            var webSocket = await webSocketManager.AcceptWebSocketAsync();
            // The action stays open until the streaming loop ends, then returns an empty result
            // because the WebSocket has taken over the response.
            await HandleAudioStreamingAsync(webSocket);

            return new EmptyResult();
        }

        private async Task HandleAudioStreamingAsync(WebSocket webSocket)
        {
            // A single message may arrive over several receives of up to 8192 bytes each; the
            // memory stream gathers the fragments until EndOfMessage.
            var buffer = new byte[8192];
            var ms = new MemoryStream();

            try
            {
                while (webSocket.State == WebSocketState.Open)
                {
                    var result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);

                    // On a close frame the server answers with a normal closure and leaves the
                    // loop; otherwise the loop ends once the socket state is no longer Open.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closed by server", CancellationToken.None);
                        break;
                    }

                    ms.Write(buffer, 0, result.Count);

                    if (result.EndOfMessage)
                    {
                        if (result.MessageType == WebSocketMessageType.Text)
                        {
                            var jsonContent = Encoding.UTF8.GetString(ms.ToArray());
                            // The stream is reset after each complete message, so fragments never
                            // mix across messages.
                            ms.SetLength(0);

                            var audioData = Newtonsoft.Json.JsonConvert.DeserializeObject<AudioData>(jsonContent);

                            // Text messages are echoed unchanged only when they deserialize to
                            // AudioData that is not flagged silent; a JSON null deserializes to
                            // null and is dropped too.
                            if (audioData is { IsSilent: false })
                            {
                                var bytes = Encoding.UTF8.GetBytes(jsonContent);
                                await webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
                            }
                        }
                        else if (result.MessageType == WebSocketMessageType.Binary)
                        {
                            // Binary messages are echoed back whole, as one frame.
                            var audioData = ms.ToArray();
                            ms.SetLength(0);

                            await webSocket.SendAsync(new ArraySegment<byte>(audioData), WebSocketMessageType.Binary, true, CancellationToken.None);
                        }
                    }
                }
            }
            catch (WebSocketException wse)
            {
                // Errors are written to the console and swallowed, so the action still returns
                // normally.
                Console.WriteLine("WebSocket error: " + wse.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unexpected error in audio streaming: " + ex.Message);
            }
            finally
            {
                ms.Dispose();
            }
        }
    }
}
