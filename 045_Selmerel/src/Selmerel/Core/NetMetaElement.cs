/*
 * Represents one single-valued member or parameter of a .NET-backed meta. It has a fixed name, a
 * ParameterIndex for method arguments, access flags, and getter and setter delegates built from
 * its MemberInfo.
 */
using System.Reflection;

namespace Selmerel.Core
{
    public class NetMetaElement : MetaElement
    {
        private readonly string _name;

        public NetMetaElement(Type type, string name)
        {
            _name = name;
            Type = type;
        }

        public NetMetaElementFlags Flags { get; set; }
        public int ParameterIndex { get; set; }

        private MemberInfo _memberInfo;

        public MemberInfo MemberInfo
        {
            get => _memberInfo;
            // Setting MemberInfo rebuilds both the SetValue and the GetValue delegates from it.
            set
            {
                _memberInfo = value;
                SetValue = value.BuildSetter();
                GetValue = value.BuildGetter();
            }
        }

        public override string Name
        {
            get => _name;
            // The name is fixed at construction, and any attempt to set it throws.
            set => throw new Exception("Name of NetMetaElement cannot be modified.");
        }

        public Func<object, object> GetValue { get; private set; }

        public Action<object, object> SetValue { get; private set; }
    }
}
