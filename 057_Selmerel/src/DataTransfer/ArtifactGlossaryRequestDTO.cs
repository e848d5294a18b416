/*
 * Pairs a glossary item with an optional field id for linking.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class ArtifactGlossaryRequestDTO
{
    public Glossary Glossary { get; set; }
    public Guid? FieldId { get; set; }
}
