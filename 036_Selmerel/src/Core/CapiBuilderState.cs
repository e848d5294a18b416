/*
 * Builder stages numbered from Initialization at 0; AiCapiBuilding, 6, comes after Finished.
 */
namespace Selmerel.Core;

public enum CapiBuilderState
{
    Initialization = 0,
    BaseUrl,
    ApiCategories,
    CurlCommands,
    Parsing,
    Finished,
    AiCapiBuilding,
}
