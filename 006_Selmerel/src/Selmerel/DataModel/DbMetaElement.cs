using System;
using System.Xml.Serialization;
using Selmerel.Core;

#pragma warning disable 1591

namespace Selmerel.DataModel
{
    /// <summary>
    /// Represents a column of a database table or view.
    /// </summary>
    [Serializable]
    public class DbMetaElement : TableColumn, IDbMetaElement, IColumn
    {
        string _ColumnName;

	    public DbMetaElement()
	    {}

		/// <inheritdoc cref="DbMetaElement"/>
	    public DbMetaElement(IMetaElement element)
	    {
		    // An IColumn source is copied through Init. Its Name is the physical column name,
		    // which for a DbMetaElement is its ColumnName.
		    if (element is IColumn column)
		    {
			    Init(column);
			    Name = element.Name;
			    ColumnName = column.Name;
		    }
		    else
		    {
			    Name = element.Name;
			    ColumnName = element.Name;
			    Type = element.Type;
			    DataType = element.DataType;
		    }
	    }

	    /// <summary>
        /// Identifies the column name.
        /// </summary>
		[XmlAttribute]
        public string ColumnName
        {
            // When no column name is set, Name is used, so an element created with only a Name
            // maps to a column of that name.
            get { return !String.IsNullOrEmpty(_ColumnName) ? _ColumnName : Name; }
            set { _ColumnName = value; }
        }

	    /// <summary>
	    /// Code that works through IColumn sees the physical column name, while Name stays the
	    /// valid identifier.
	    /// </summary>
	    string IColumn.Name
	    {
		    get => ColumnName;
		    set => ColumnName = value;
	    }

    	/// <summary>
    	/// Initializes a new instance of the <see cref="DbMetaElement"/> class.
    	/// </summary>
    	/// <param name="element">The element.</param>
	    public DbMetaElement(DbMetaElement element) : base(element)
    	{
    		ColumnName = element.ColumnName;
    	}

	    /// <summary>
	    /// Initializes a new instance of the <see cref="DbMetaElement"/> class.
	    /// </summary>
	    /// <param name="column">The column.</param>
	    public DbMetaElement(TableColumn column) : base(column)
	    {
			// ColumnName keeps the raw column name and Name is made valid. For example, a name
			// MakeValidName alters still queries the original column.
			ColumnName = column.Name;
		    this.Name = Common.MakeValidName(column.Name);
	    }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
