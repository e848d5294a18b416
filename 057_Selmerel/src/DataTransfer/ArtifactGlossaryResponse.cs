/*
 * Returned after linking: a localized message plus the linked glossary item.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class ArtifactGlossaryResponse
{
    public string Message { get; set; }
    public Glossary Data { get; set; }
}
