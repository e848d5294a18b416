/*
 * Converts between the metadata-driven data model and the A* transport classes. ToDataRow walks a
 * data object, its child collections and its referenced objects recursively into an ADataRow tree.
 * ToSchema and ToAType walk an IMetaObject into an AObject whose Types list gets one AType per
 * object, child and referenced node. Both recursions follow the metadata's element, child and
 * referenced order, and nested rows and members go into their parent's members list.
 */
using System;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public static class AObjectConversion
    {
        /// <summary>
        /// Null element values are left out of row.values, so a row lists only set fields. Child
        /// collections and referenced objects are turned into rows by calling this method again,
        /// and children are appended to members before referenced objects.
        /// </summary>
        public static ADataRow ToDataRow(this IDataObject obj)
        {
            var meta = obj.Meta;
            var row = new ADataRow
            {
                name = meta.Name
            };
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                var e = meta.Elements[i];
                var value = obj.GetValue(i);
                if (value != null)
                {
                    row.values.Add(new ADataValue
                    {
                        name = e.Name,
                        value = value
                    });
                }
            }

            for (int i = 0; i < meta.Children.Count; i++)
            {
                var child = meta.GetChildAt(i);
                var childRows = obj.GetChild(i).Cast<IDataObject>()
                    .Select(ToDataRow)
                    .ToArray();
                
                // Each child item becomes its own member row, so a collection of three items adds
                // three rows rather than one group row.
                if (childRows.Length > 0)
                    row.members.AddRange(childRows);
            }

            for (int i = 0; i < meta.Referenced.Count; i++)
            {
                // A null reference adds no member row.
                if (!obj.IsReferencedNull(i))
                {
                    var referenced = obj.GetReferenced(i);
                    var childRow = referenced.ToDataRow();
                    row.members.Add(childRow);
                }
            }

            // Messages are copied only from objects that implement IDataObjectWithMessages and
            // report HasMessages; the message type is stored as its enum name.
            var hasMessages = obj as IDataObjectWithMessages;
            if (hasMessages != null && hasMessages.HasMessages)
                row.messages.AddRange(hasMessages.Messages.Select(item => new AMessage
                {
                    columnIndex = item.FieldIndex,
                    errorInfo = item.ErrorInfo,
                    severity = item.MessageType.ToString(),
                    message = item.Message,
                    column = item.FieldName
                }));
            
            return row;
        }

        /// <summary>
        /// The returned AObject holds the root type and every nested type, root first, because
        /// ToAType adds each type before it recurses.
        /// </summary>
        public static AObject ToSchema(this IMetaObject meta)
        {
            var res = new AObject();
            var type = meta.ToAType(res);
            return res;
        }

        public static AType ToAType(this IMetaObject meta, AObject obj, string prefix = null)
        {
            string GetJsonType(DataType dataType) => dataType switch
            {
                DataType.Integer or DataType.Real or DataType.Decimal => "numeric",
                DataType.Boolean => "boolean",
                _ => "string"
            };

            // A nested type's name is prefixed with its parent's full name. Root "Order" stays
            // "Order", its child "Lines" becomes "Order_Lines", and a child "Items" of that
            // becomes "Order_Lines_Items"; NodeName keeps the bare metadata name.
            var name = string.IsNullOrWhiteSpace(prefix) ? meta.Name : $"{prefix}_{meta.Name}";
            var type = new AType {name = name, NodeName = meta.Name};
            obj.Types.Add(type);
            for (int i = 0; i < meta.Elements.Count; i++)
            {
                var e = meta.Elements[i];
                type.columns[e.Name] = new AColumn
                {
                    name = e.Name,
                    type = GetJsonType(e.DataType),
                    dataType = e.DataType.ToString(),
                    DefaultValue = (e as IHasDefaultValue)?.DefaultValue
                };
            }
            
            // Child collections are marked isCollection so AType.ToMeta puts them back under
            // Children, while referenced objects keep false and return under Referenced.
            for (int i = 0; i < meta.Children.Count; i++)
            {
                var e = meta.GetChildAt(i);
                var childType = e.ToAType(obj, name);
                type.members[e.Name] = new AMember
                {
                    name = e.Name,
                    typeName = childType.Name,
                    aType = childType,
                    isCollection = true
                };
            }

            for (int i = 0; i < meta.Referenced.Count; i++)
            {
                var r = meta.GetReferencedAt(i);
                var childType = meta.GetReferencedAt(i).ToAType(obj, name);
                type.members[r.Name] = new AMember
                {
                    name = r.Name,
                    typeName = childType.Name,
                    aType = childType
                };
            }

            return type;
        }

    }
}
