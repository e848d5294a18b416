/*
 * Carries an AI-generated definition for one glossary term: the term, its description as a list of
 * strings and a single domain, all marked required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer
{
    public class AIGlossaryDefinitionDTO
    {
        [Required]
        public string GlossaryTerm { get; set; }
        [Required]
        public List<string> Description { get; set; }
        [Required]
        public string Domain { get; set; }
    }
}
