using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Selmerel.Transfer.Server.Chat
{
    /// <summary>
    /// Represents a chat session with a user.
    /// </summary>
    public partial class Chat : IEntity
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="Chat"/> class.
        /// </summary>
        public Chat() 
        {
            // Ids start as Guid.Empty.
            Id = Guid.Empty;
            SessionId = Guid.Empty;
        }
    }

    /// <summary>
    /// Represents an entity with a unique identifier.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Gets or sets the unique identifier for the entity.
        /// </summary>
        Guid Id { get; set; }
    }
}
