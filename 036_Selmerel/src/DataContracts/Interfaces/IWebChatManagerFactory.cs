/*
 * Builds a web chat manager for the given server host.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Chat;

namespace Selmerel.DataContracts.Interfaces;

public interface IWebChatManagerFactory
{
    IWebChatManager CreateInstance(IServerComponentHost host);
}
