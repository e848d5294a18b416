/*
 * Adds an abstract per-task Process method that every asynchronous set processor must implement.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public abstract class AsyncSetProcessorBase : AsyncProcessorBase, IAsyncSetProcessor
    {
        protected AsyncSetProcessorBase(string name)
            : base(name)
        {
        }
        
        public abstract void Process(IDataflowTask task);
    }
}
