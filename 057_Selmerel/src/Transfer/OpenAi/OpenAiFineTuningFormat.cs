namespace Selmerel.Transfer.OpenAi;

/// <summary>
/// Training file format a model accepts: chat messages (see FineTuningDatasetJsonBuilder.BuildChatJson)
/// or prompt and completion pairs.
/// </summary>
public enum OpenAiFineTuningFormat
{
	Chat,
	Completion
}
