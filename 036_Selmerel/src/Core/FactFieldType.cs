/*
 * Classifies fact table fields by role; None is zero, the default for an unset field, and some
 * roles carry display labels.
 */
using Selmerel.Core;

namespace Selmerel.Core{public enum FactFieldType
{

    None,

    [EnumDescription("Transaction date key")]
    TxnDate,

    [EnumDescription("CDC Audit Field")]
    CdcAudit,
    [EnumDescription("Transaction Date")]TransactionDate,
    [EnumDescription("SCD Type2")]SCDType2,
    [EnumDescription("Related Field")]RelatedField,
    [EnumDescription("Fact Natural Key")]FactNaturalKey,
    SurrogateKey,
    DateAdded,
    Key,
    Measure,
    Text,

}}
