/*
 * Internal LLM component covering training, prediction, monitoring, weight download and
 * deployment, and control of a remote training environment and container.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Python.LLM;
using Response = Selmerel.Core.Response;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Members spell out Selmerel.Core.Response&lt;T&gt; in full; the alias at the top binds plain
/// Response to the non-generic Core type.
/// </summary>
internal interface ILLMComponent
{
    Selmerel.Core.Response<long> Train(TrainingRequest trainingInfo);
    Selmerel.Core.Response<string> Predict(string prompt, IHasLLMWeights properties);
    Selmerel.Core.Response<MonitoringInfoLLM> Monitor(long id);
    Selmerel.Core.Response<string> DownloadWeights(long id, string llmName, string outputDirectory);
    Selmerel.Core.Response<string> DeployLLMWeights(string deploymentFilePath, string status);
    void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo);
    Selmerel.Core.Response<VMSystemInfo> GetVMSystemInfo();
    bool StopContainer(ContainerInfo containerInfo);
    string GetTrainingRequests(int port);
    bool ShutDownRemoteServer();
}
