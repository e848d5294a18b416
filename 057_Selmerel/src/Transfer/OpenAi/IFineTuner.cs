/*
 * Disposable fine-tuning processor: start a job from training and validation file paths, await the
 * finished job, or cancel it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.OpenAi;

public interface IFineTuner : IProcessor, IDisposable
{
    public Task RunJob(string trainingFilePath, string validationFilePath);
    public Task<IFinetuningJob> WaitForJobCompletion();
    public Task<bool> CancelJob();
}
