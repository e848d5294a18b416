/*
 * Document formats recognized, with Unknown for anything outside the four formats.
 */
namespace Selmerel.DataTransfer.AIFeatures;

public enum DocumentTypes
{
    JSON,
    XML,
    SQL,
    CSV,
    Unknown,
}
