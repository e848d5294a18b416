/*
 * Names one glossary entry by its term and domain; both properties are marked required.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer
{
    public class GlossaryByTermAndDomainDTO
    {
        [Required]
        public string GlossaryTerm { get; set; }
        [Required]
        public string Domain { get; set; }
    }
}
