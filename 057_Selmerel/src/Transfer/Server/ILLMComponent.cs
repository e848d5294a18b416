/*
 * Operations for fine-tuning, querying and hosting a language model on a remote instance. They
 * cover environment setup, training, status polling, weight download and deployment, prediction,
 * and starting or stopping containers and the remote server.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Python.LLM;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Server;

public interface ILLMComponent
{
    void StartPulse();
    void InitializeUserActivity(string containerId);
    Response<long> Train(TrainingRequest trainingInfo);
    Response<string> Predict(string prompt, IHasLLMWeights properties);
    Response<MonitoringInfoLLM> Monitor(long id);
    Response<string> DownloadWeights(long id, string llmName, string outputDirectory);
    bool ShutDownRemoteServer();
    void SetUpTrainingEnvironment(VMConnectInfo vMConnectInfo);
    string GetTrainingRequests(int port);
    Response<string> DeployLLMWeights(string deploymentFilePath, string status);
    bool StopContainer(ContainerInfo containerInfo);

    Response<VMSystemInfo> GetVMSystemInfo();
}
