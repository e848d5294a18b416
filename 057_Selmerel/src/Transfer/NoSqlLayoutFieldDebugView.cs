/*
 * Debugger view that adds the core database type and database type name to the base field view.
 */
using Selmerel.Core;
using System.Diagnostics;

namespace Selmerel.Transfer
{
    public class NoSqlLayoutFieldDebugView : BaseFieldDebugView
    {
        public NoSqlLayoutFieldDebugView(NoSqlLayoutField field) : base(field)
        {
        }

        public CoreDbType CoreDbType => DbField.CoreDbType;
        public string DbDataTypeName => DbField.DbDataTypeName;

        /// <summary>
        /// Hidden from the debugger; casts the viewed field so the two properties above can read
        /// it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NoSqlLayoutField DbField => (NoSqlLayoutField)BaseField;
    }
}
