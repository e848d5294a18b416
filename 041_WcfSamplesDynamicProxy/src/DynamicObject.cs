using System;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// An object together with the type through which it is called by reflection.
    /// </summary>
    public class DynamicObject
    {
        public DynamicObject(Type objectType, object objectInstance)
        {
            ObjectType = objectType;
            ObjectInstance = objectInstance;
        }

        protected DynamicObject()
        {
        }

        public Type ObjectType { get; protected set; }

        public object ObjectInstance { get; protected set; }
    }
}
