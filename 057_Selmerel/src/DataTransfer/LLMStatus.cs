/*
 * Stages of a container-based LLM lifecycle, from Docker install to fine-tuning.
 */
namespace Selmerel.DataTransfer;

public enum LLMStatus
{
   InstallingDocker,
   PullingDocker,
   RunningContainer,
   StartingContainer,
   StoppingContainer,
   FineTuning
}
