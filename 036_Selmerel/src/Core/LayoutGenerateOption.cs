namespace Selmerel.Core;

/// <summary>
/// None (0) means no generation option is chosen.
/// </summary>
public enum LayoutGenerateOption
{
    None,
    InputSampleText,
    RunRequest,
    DefaultLayout,
    LayoutSettings,
    FilePath,
    ConnectToEndpoints,
    CopyFromSample,
    GenerateUsingSample,
    GenerateWithFileEntireContents,
    GenerateWithSampleFileOnly,
    Run,
    Sample,
    SampleFile,
    Text,
    WebRequest
}
