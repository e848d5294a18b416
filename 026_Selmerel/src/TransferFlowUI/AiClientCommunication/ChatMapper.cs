/*
 * Extension methods that convert between chat transfer objects and the in-app chat window and its
 * messages, in both directions. Loading keeps only user, assistant and tool messages, and stamps
 * each one with the chat's job and session ids. Saving maps every message with the chat's id and
 * the given user id. Content and message types travel as enum names and fall back to Text and
 * Normal when unreadable.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI.AiClientCommunication;

public static class ChatMapper
{
    public static AiChatWindow ToAiChatWindow(this ChatDTO chatDTO)
    {
        var aiChatWindow = new AiChatWindow(chatDTO.Id)
        {
            SessionId = chatDTO.SessionId,

            AiAgentJobId = chatDTO.AiAgentJobId,
            
            Description = chatDTO.Title,

            CreatedAt = chatDTO.CreatedAt,

            LastUpdated = chatDTO.LastUpdated,

            IsDeployedAgentChat = chatDTO.IsDeployedAgentChat
        };

        // Roles are compared exactly against the MessageSource descriptions, and messages with any
        // other role are dropped.
        var messages = chatDTO.Messages
            .Where(m => 
                m.Role == MessageSource.User.GetDescription() 
                || m.Role == MessageSource.Assistant.GetDescription() 
                || m.Role == MessageSource.Tool.GetDescription())
            .Select(m => m.ToAiAgentMessage(chatDTO.AiAgentJobId, chatDTO.SessionId)).ToList();
        
        aiChatWindow.SetMessages(messages);

        return aiChatWindow;
    }
    
    public static ChatDTO ToChatDTO(this AiChatWindow aiChatWindow, string userId)
    {
        return new ChatDTO
        {
            Id = aiChatWindow.ChatId,

            UserId = userId,

            Title = aiChatWindow.Description,

            CreatedAt = aiChatWindow.CreatedAt,

            LastUpdated = aiChatWindow.LastUpdated,

            SessionId = aiChatWindow.SessionId,
            
            IsDeployedAgentChat = aiChatWindow.IsDeployedAgentChat,

            Messages = aiChatWindow.Messages.Select(m => m.ToChatMessageDTO(aiChatWindow.ChatId, userId)).ToList()
        };
    }

    public static AiAgentMessage ToAiAgentMessage(this ChatMessageDTO messageDTO, long agentJobId, Guid sessionId)
    {
        return new AiAgentMessage
        {
            MessageId = messageDTO.Id,
            
            Message = messageDTO.Content ?? string.Empty,
            
            Source = EnumProcessor.GetValueFromDescription<MessageSource>(messageDTO.Role.ToLower()),

            Created = messageDTO.Timestamp,

            AiAgentJobId = agentJobId,
            
            ClientId = messageDTO.ClientId,

            ContentType = Enum.TryParse<AiMessageContentType>(messageDTO.ContentType, out var contentType)
                ? contentType
                : AiMessageContentType.Text,

            MessageType = Enum.TryParse<AiMessageType>(messageDTO.MessageType, out var messageType)
                ? messageType
                : AiMessageType.Normal,
            
            SessionId = sessionId
        };
    }
    
    public static ChatMessageDTO ToChatMessageDTO(this AiAgentMessage message, Guid chatId, string userId)
    {
        return new ChatMessageDTO
        {
            Id = message.MessageId,

            ChatId = chatId,

            Content = message.Message,
            
            Role = message.Source.GetDescription(),

            Timestamp = message.Created,

            UserId = userId,

            AiAgentJobId = message.AiAgentJobId,

            SessionId = message.SessionId,

            ClientId = message.ClientId,

            ContentType = message.ContentType.ToString(),

            MessageType = message.MessageType.ToString()
        };
    }
}
