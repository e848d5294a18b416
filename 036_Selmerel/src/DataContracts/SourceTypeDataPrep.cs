/*
 * Data prep source kinds, numbered explicitly from 1, so default(SourceTypeDataPrep) is 0 and
 * matches no member.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public enum SourceTypeDataPrep
{
    [EnumDescription(nameof(All))]
    All = 1,

    [EnumDescription("Excel Source")]
    Excel = 2,

    [EnumDescription("Delimited Source")]
    Delimited = 3,

    [EnumDescription("Report Model Source")]
    ReportModel = 4,

    [EnumDescription("Database Table Source")]
    DatabaseTable = 5,

    [EnumDescription("Dataprep Source")]
    Dataprep = 6,

    [EnumDescription("Api Source")]
    ApiSource = 7,

    [EnumDescription("Json Source")]
    Json = 8,
    /// <summary>
    /// These last three have no EnumDescription, unlike the members above.
    /// </summary>
    Cdc = 9,
    DeltaSource = 10,
    XmlFile = 11
}
