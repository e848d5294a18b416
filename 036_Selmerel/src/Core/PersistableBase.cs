/*
 * Base for objects stored as table rows. Its properties carry column attributes: a
 * system-generated primary key Id, a required Name of up to 512 characters, a Description, and
 * audit dates and users, while non-column state is marked PersistableColumnIgnore. The Name and
 * Description setters raise IsDirty on change. Setup reruns verification from a clean message
 * list. CreateTableIfDoesNotExist builds the table shape from the overridable GetTableStructure,
 * binds it to the database's provider and creates it.
 */
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Selmerel.Core;

/// <summary>
/// PersistableBase :
/// base class for any Persistable Object
/// </summary>
[Serializable]
public class PersistableBase : VerifiableBase, IPersistable, INamed, ISetup
{
    private string _Description = string.Empty;
    private string _Name = string.Empty;

    [XmlIgnore]
    [PersistableColumnIgnore]
    [Browsable(false)]
    [IgnoreDataMember]
    public Hashtable AdditionalElements { get; set; } = new Hashtable();

    public PersistableBase()
    {
    }

    public PersistableBase(PersistableBase obj)
    {
        // The new object starts from empty strings, so copying through the Name and Description
        // setters sets IsDirty whenever a source Name or Description is not an empty string.
        // IsDirty, IsNewRecord and DirtyHashCode are not copied.
        SetValues(obj);
    }

    //for derivative classes - patch  
    private void SetValues(PersistableBase obj)
    {
        Id = obj.Id;
        Name = obj.Name;
        Description = obj.Description;
        CreatedBy = obj.CreatedBy;
        CreateDtTm = obj.CreateDtTm;
        UpdatedBy = obj.UpdatedBy;
        UpdateDtTm = obj.UpdateDtTm;
        IsFolder = obj.IsFolder;
        // The Hashtable reference is shared, so both objects see later changes to it.
        AdditionalElements = obj.AdditionalElements;
    }


    [XmlIgnore]
    public bool IsXmlDataCompressed
    {
        get
        {
            // Reads PersistableTableAttribute from the runtime type by reflection on every get; a
            // type without that attribute reports false.
            var Attribute =
                GetType().GetCustomAttributes()
                    .OfType<PersistableTableAttribute>()
                    .FirstOrDefault();
            return Attribute != null && Attribute.IsXmlDataCompressed;
        }
    }

    [PersistableColumnIgnore]
    [Browsable(false)]
    public bool IsFolder { get; set; }
    #region ISetupEx Members
    public virtual void Setup(SetupContext context)
    {
        // Clearing first keeps messages from an earlier run from mixing with this one.
        context.VerificationContext.Messages.Clear();
        Verify(context.VerificationContext);
    }

    #endregion

    protected virtual Table GetTableStructure(TableInfo tableInfo)
    {
        return Table.CreatePersistenceTable(tableInfo);
    }

    public void CreateTableIfDoesNotExist(DatabaseInfo dbInfo, TableInfo tableInfo)
    {
        try
        {
            var provider = dbInfo.GetProvider();
            var table = GetTableStructure(tableInfo);
            table.ChangeProvider(provider);
            provider.CreateTableIfDoesNotExist(dbInfo, table);
        }
        catch (DbProviderException ex)
        {
            // Provider errors are rethrown as CPException, with the original kept as the inner
            // exception.
            throw new CPException(ex.Message, ex);
        }
    }

    public override string ToString()
    {
        return Name;
    }
    public override void Verify(VerificationContext context, int contextIndex = -1, Object contextType = null)
    {
    }

    #region IPersistable Members   
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]

    [Browsable(false)]
    public virtual long Id { get; set; }

    [PersistableColumnIgnore]
    [Browsable(false)]
    public bool IsNewRecord { get; set; }

    [PersistableColumn(512, ColumnFlags = PersistableColumnFlags.NotNull)]
    [Browsable(false)]
    public virtual string Name
    {
        get => _Name;
        set
        {
            // The change test uses the untrimmed value, so assigning " a " over a stored "a" marks
            // the object dirty even though the stored name stays the same. A null value is stored
            // as is.
            if (_Name != value)
            {
                IsDirty = true;
            }

            _Name = value;
            if (!string.IsNullOrEmpty(_Name))
            {
                _Name = _Name.Trim();
            }
        }
    }


    [PersistableColumn(256)]
    [Browsable(false)]
    public virtual string Description
    {
        get => _Description;
        set
        {
            if (_Description != value)
            {
                IsDirty = true;
            }

            _Description = value;
        }
    }


    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    [Browsable(false)]
    public virtual DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    [Browsable(false)]
    public virtual DateTime UpdateDtTm { get; set; }

    [PersistableColumnIgnore]
    public virtual DateTime UpdateOrCreateDate
    {
        get
        {
            // An UpdateDtTm of DateTime.MinValue, the default for an unset DateTime, falls back to
            // CreateDtTm.
            if (UpdateDtTm != DateTime.MinValue)
            {
                return UpdateDtTm;
            }

            return CreateDtTm;
        }
    }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy, Length = 50)]
    [Browsable(false)]
    public string CreatedBy { get; set; }

    [PersistableColumn(50, ColumnFlags = PersistableColumnFlags.UpdatedBy, Length = 50)]
    [Browsable(false)]
    public string UpdatedBy { get; set; }


    [PersistableColumnIgnore]
    [XmlIgnore]
    [Browsable(false)]
    public byte[] DirtyHashCode { get; set; }

    /// <summary>
    /// Dirty Check
    /// </summary>
    [PersistableColumnIgnore]
    [XmlIgnore]
    [IgnoreDataMember]
    [Browsable(false)]
    public virtual bool IsDirty { get; set; }

    #endregion 

}
