using Selmerel.Core;

namespace Selmerel.Transfer.OpenAi;

/// <summary>
/// A finished fine-tuning job as a provider reports it; the fine-tune step writes it out as one
/// record of the given meta.
/// </summary>
public interface IFinetuningJob
{
    CDataObject BuildOutput(IMetaObject meta);
}
