/*
 * Named base class whose value get and set hooks do nothing and return null unless a subclass
 * overrides them.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class UicBase : NamedBase
    {
        public virtual void SetValue(UicBase item, object value, int index = -1) { }
        public virtual object GetValue(UicBase item, int index = -1) { return null; }
    }
}
