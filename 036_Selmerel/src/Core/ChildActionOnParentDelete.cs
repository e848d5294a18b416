/*
 * Child-row actions on parent delete; XmlEnum writes each one as a short token such as SETNULL.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
    public enum ChildActionOnParentDelete
    {
        [XmlEnum("DELETE")]
        DeleteChild,

        [XmlEnum("NODELETE")]
        DoNotDeleteParentIfChildExists,

        [XmlEnum("SETNULL")]
        SetChildForeignKeyToNull
    }
}
