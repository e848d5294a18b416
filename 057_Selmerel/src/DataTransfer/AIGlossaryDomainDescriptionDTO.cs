/*
 * Carries AI output for one glossary term, with lists of descriptions and domains; all three
 * properties are marked required for validation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer
{
    public class AIGlossaryDomainDescriptionDTO
    {
        [Required]
        public string GlossaryTerm { get; set; }
        [Required]
        public List<string> Description { get; set; }
        [Required]
        public List<string> Domain { get; set; }
    }
}
