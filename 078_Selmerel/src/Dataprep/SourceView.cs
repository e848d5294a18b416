/*
 * Lists source kinds; ReportModel and Dataprep carry EnumDescription display texts.
 */
using System.Reflection.Emit;
using Selmerel.Core;

namespace Selmerel.Dataprep
{
    public enum SourceView
    {
        All,
        Excel,
        Delimited,

        [EnumDescription("Report Model")]
        ReportModel,

        [EnumDescription("Dataprep")]
        Dataprep,
        Database,
        None,

    }
}
