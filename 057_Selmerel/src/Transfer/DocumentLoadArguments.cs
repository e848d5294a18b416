using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// What loading one flow document file needs: the file, its project, whether it is loaded to
    /// run, and who and what it runs for.
    /// </summary>
    internal struct DocumentLoadArguments
    {
        public string filePath;
        public IProjectContext repository;
        public bool isRuntime;
        public IFileContext context;
        public IFlowRuntimeContext runtimeContext;
        public IServerComponentHost host;
        public UserInfo userInfo;
    }
}
