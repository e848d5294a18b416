/*
 * Names the data model element whose properties a side view shows, or None.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI
{
    public enum DataModelSideViewType
    {
        [EnumDescription("Data Model Properties")]
        DataModel,

        [EnumDescription("Entity properties")]
        Entity,
        
        [EnumDescription("Relationship Properties")]
        Relationship,
        
        [EnumDescription("Field Properties")]
        Field,

        /// <summary>
        /// Has no EnumDescription, unlike the other members.
        /// </summary>
        None
    }

}
