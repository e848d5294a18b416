/*
 * Declares GitBook lookups: list all spaces, or answer a question either within one space or
 * across all content.
 */
using Selmerel.DataContracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.GitBookChatBotService
{
    public interface IGitBookProvider
    {
        Task<IEnumerable<GitBookSpaceDTO>> GetAllGitBookSpaces();
        Task<string> GetGitBookLensAnswer(string question, string spaceId);
        Task<string> GetGitBookLensAnswerOnAllContent(string question);
    }
}
