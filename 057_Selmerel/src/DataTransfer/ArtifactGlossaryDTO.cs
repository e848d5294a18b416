/*
 * Carries one glossary entry linked to a catalog artifact; FieldId stays null when the link
 * belongs to the whole artifact rather than a field.
 */
namespace Selmerel.DataTransfer
{
    public class ArtifactGlossaryDTO
    {
        public long ResourceCatalogArtifactId { get; set; }
        
        public long GlossaryId { get; set; }

        public string GlossaryTerm { get; set; }
        
        public string GlossaryDescription { get; set; }
        
        public string Domain { get; set; }

        public Guid? FieldId { get; set; } = null;

    }
}
