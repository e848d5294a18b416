/*
 * Side panel views, each tagged with display text through EnumDescription; the zero member None
 * displays as Report Properties rather than as empty text.
 */
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public enum SideControlViewType
    {
        [EnumDescription("Report Properties")]
        None,

        [EnumDescription("Report Options")]
        ReportOptions,

        [EnumDescription("Region Properties")]
        Region,

        [EnumDescription("Field Properties")]
        Field,

        [EnumDescription("Pattern Properties")]
        Pattern
    }
}
