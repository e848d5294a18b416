/*
 * Debugger view of an IDataObject whose properties are rebuilt on each read from the object's
 * schema counts and accessor methods. Elements pairs each schema element name with its stored
 * value, and Children exposes each child collection as IDataObject items. Referenced shows empty
 * slots, including the schema's NullObject sentinel, as null, so only real referenced objects
 * appear.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Selmerel.Core
{
    [DebuggerDisplay("{GetType().Name} {Meta?.Name}")]
    public class IDataObjectDebuggerProxy
    {
        private IDataObject Obj;

        public IDataObjectDebuggerProxy(IDataObject dataObject) => Obj = dataObject;

        public IMetaObject Meta => Obj.Meta;
        public IDataObject Parent => Obj.Parent;
        public KV[] Elements
        {
            get
            {
                var elements = new KV[Obj.Meta.Elements.Count];

                for (int i = 0; i < Obj.Meta.Elements.Count; i++)
                    elements[i] = new KV(Obj.Meta.GetElementAt(i).Name, Obj.GetValue(i));
                return elements;
            }
        }

        public IEnumerable<IDataObject>[] Children
        {
            get
            {
                var children = new IEnumerable<IDataObject>[Obj.Meta.Children.Count];

                for (int i = 0; i < Obj.Meta.Children.Count; i++)
                    children[i] = Obj.GetChild(i).Cast<IDataObject>();

                return children;
            }
        }

        public IDataObject[] Referenced
        {
            get
            {
                var children = new IDataObject[Obj.Meta.Referenced.Count];

                for (int i = 0; i < Obj.Meta.Referenced.Count; i++)
                    children[i] = Obj.IsReferencedNull(i) ? null : Obj.GetReferenced(i);

                return children;
            }
        }
    }
}
