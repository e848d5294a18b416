/*
 * Names how data was or will be extracted from documents.
 */
namespace Selmerel.Core;

public enum ExtractionMethod
{
    OCR,
    AI,
    Template,
    Manual,
    RuleBased,
    Hybrid
}
