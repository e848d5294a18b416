/*
 * Debugger proxy for DbLayoutField, attached through DebuggerTypeProxy, that adds key, database
 * type, domain and SCD/fact properties to the base field view. The underlying field is hidden from
 * the debugger and reached by casting BaseField.
 */
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DbLayoutFieldDebugView : BaseFieldDebugView
{
    public DbLayoutFieldDebugView(DbLayoutField field) : base(field)
    {
    }

    public bool IsForeignKey => DbField.IsForeignKey;
    public CoreDbType CoreDbType => DbField.CoreDbType;
    public DataProviderType DbProviderType => DbField.DbProviderType;
    public string DbDataTypeName => DbField.DbDataTypeName;
    public string DomainName => DbField.DomainName;
    public ScdFieldType ScdFieldType => DbField.ScdFieldType;
    public FactFieldType FactFieldType => DbField.FactFieldType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DbLayoutField DbField => (DbLayoutField)BaseField;
}
