/*
 * Contract for a disposable server component that accepts ServerRequest objects through Enqueue.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal interface IServerComponentRequestProcessor : IServerComponent, IProcessor, IDisposable
    {
        void Enqueue(ServerRequest request);
    }
}
