/*
 * Carries the AI-suggested domains for one glossary term, with both the term and the domain list
 * marked required.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer
{
    public class AIGlossaryDomainDTO
    {
        [Required]
        public string GlossaryTerm { get; set; }
        [Required]
        public List<string> Domain { get; set; }
    }
}
