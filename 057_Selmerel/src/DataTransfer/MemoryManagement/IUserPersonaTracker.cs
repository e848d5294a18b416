using Selmerel.Transfer.Server.Chat;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.MemoryManagement
{
    /// <summary>
    /// Service for managing user personas
    /// </summary>
    public interface IUserPersonaTracker
    {
        /// <summary>
        /// Updates a user's persona based on recent interactions
        /// </summary>
        /// <param name="userId">User identifier</param>
        /// <param name="messages">Recent messages from the user</param>
        /// <returns>True if the persona was updated</returns>
        Task<bool> UpdatePersonaAsync(string userId, IEnumerable<AChatMessage> messages);
        /// <summary>
        /// Looks up the stored persona for userId.
        /// </summary>
        Task<UserPersona> GetUserPersonaAsync(string userId);
        /// <summary>
        /// Returns the persona as text rather than as a UserPersona object.
        /// </summary>
        Task<string> GetFormattedPersonaAsync(string userId);
    }
}
