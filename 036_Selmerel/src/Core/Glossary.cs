/*
 * A persisted glossary term with a description and domain, together with a filter that matches
 * each of these by equality.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Selmerel.Core
{
    [Serializable]
    [PersistableTable(TableName = "Glossary")]
    public class Glossary : PersistableTableBase
    {
        /// <summary>
        /// GlossaryTerm is required both by validation attributes and by a NotNull column flag.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        [Required]
        public string GlossaryTerm { get; set; }

        public string GlossaryDescription { get; set; }

        public string Domain { get; set; }
    }

    /// <summary>
    /// FieldsDTO and FieldsGlossary carry glossary ids that correspond to the Id filtered here.
    /// </summary>
    [PersistableTable(TableName = "Glossary")]
    public class GlossaryFilter : PersistableFilterBase
    {
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string GlossaryTerm { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string GlossaryDescription { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Domain { get; set; }
    }
}
