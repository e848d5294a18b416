/*
 * Builds a bot handler manager for the given server host.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Interfaces;

public interface IBotHandlerFactory
{
    IBotHandlerManager CreateInstance(IServerComponentHost host);
}
