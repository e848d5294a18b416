/*
 * Bridges SignalR web chat connections to the IWebChatManager: each connection is registered on
 * connect, its messages are forwarded, and it is removed on disconnect. The client id used in all
 * three steps is recomputed from the SignalR connection id by hashing, so the hub keeps no mapping
 * of its own. Status and errors go out as server events on the current host, tagged with the
 * WebChat component.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Interfaces;
using Microsoft.AspNetCore.SignalR;
using System.Security.Cryptography;
using System.Text;
using Selmerel.Services;
using Selmerel.Events.ServerEvents;

namespace Selmerel.ApiFramework.Services
{
    public sealed class ChatHub : Hub
    {
        private readonly IWebChatManager _webChatManager;
        private IServerComponentHost? _host;

        public ChatHub(IProvidesHost host, IWebChatManager webChatManager)
        {
            _webChatManager = webChatManager;

            // May be null, in which case RaiseServerEvent does nothing.
            _host = host.GetCurrentServer();
        }
        public override async Task OnConnectedAsync()
        {
            try
            {
                if (_webChatManager == null)
                {
                    this.RaiseServerEvent("WebChatManager is not initialized", ServerEventSeverity.Error);
                    return;
                }

                // Anonymous connections use the connection id as the user id.
                var userId = Context.User?.Identity?.Name ?? Context.ConnectionId;
                var clientId = GenerateGuidFromInput(Context.ConnectionId);
                await _webChatManager.AddConnectionAsync(clientId, Context.ConnectionId, userId);
                RaiseServerEvent($"Client connected: {clientId}", ServerEventSeverity.Debug);
                await base.OnConnectedAsync();

                // The handshake is sent only after registration, telling the browser which client
                // id its messages will be filed under.
                await Clients.Caller.SendAsync("ReceiveMessage", new WebMessageDTO { IsHandshake = true,ClientId = clientId });
            }
            catch (Exception ex)
            {
                RaiseServerEvent($"Error during OnConnectedAsync : " + ex.Message, ServerEventSeverity.Error);
            }
        }

        /// <summary>
        /// Not wrapped in a try, so a failure in RemoveConnectionAsync propagates and neither the
        /// base call nor the disconnect event runs.
        /// </summary>
        public override async Task OnDisconnectedAsync(Exception? exception)
        {
            var clientId = GenerateGuidFromInput(Context.ConnectionId);
            if (_webChatManager != null)
            {
                await _webChatManager.RemoveConnectionAsync(clientId, Context.ConnectionId);
            }
            await base.OnDisconnectedAsync(exception);
            RaiseServerEvent($"Client disconnected: {clientId}", ServerEventSeverity.Debug);
        }

        public async Task SendMessage(WebMessageDTO webMessage)
        {
            try
            {
                if (_webChatManager == null )
                {
                    this.RaiseServerEvent("WebChatManager is not initialized", ServerEventSeverity.Error);
                    return;
                }
                var clientId = GenerateGuidFromInput(Context.ConnectionId);
                var client = await _webChatManager.GetConnectionAsync(clientId);
        
                await _webChatManager.MessageReceivedAsync(clientId, webMessage);
            }
            catch (Exception ex)
            {
                // Errors are only reported as server events; the caller gets no reply.
                RaiseServerEvent($"Error sending message  : " + ex.Message, ServerEventSeverity.Error);
            }
        }
        private void RaiseServerEvent(string message, ServerEventSeverity severity = ServerEventSeverity.Debug)
        {
            if (_host == null) return;
            _host.RaiseServerEvent(new ServerEvent { Message = message, TenantName = _host.Name, Severity = severity, Component = ServerComponentTypes.WebChat.ToString() });
        }
        /// <summary>
        /// Deterministic: the same input always yields the same Guid, taken from the first 16 of
        /// SHA-256's 32 bytes. Two different connection ids map to one Guid only if those 16-byte
        /// prefixes collide.
        /// </summary>
        public Guid GenerateGuidFromInput(string input)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                // Use only the first 16 bytes to form a GUID  
                byte[] guidBytes = new byte[16];
                Array.Copy(bytes, guidBytes, 16); // Copy the first 16 bytes to new byte array  

                return new Guid(guidBytes);
            }
        }
    }
}
