using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Specifies the DbRelationshipField object. 
    /// </summary>
    /// <seealso cref="Selmerel.Core.IDbRelationshipField" />
    [Serializable]
    public class DbRelationshipField : IDbRelationshipField
    {
        /// <summary>
        /// The child column name.
        /// </summary>
        private string _ChildColumnName;
        /// <summary>
        /// The child element name.
        /// </summary>
        private string _ChildElementName;
        /// <summary>
        /// The parent column name.
        /// </summary>
        private string _ParentColumnName;
        /// <summary>
        /// The parent element name.
        /// </summary>
        private string _ParentElementName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbRelationshipField"/> class. 
        /// </summary>
        public DbRelationshipField()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbRelationshipField"/> class. 
        /// </summary>
        /// <param name="field">DbRelationship Filed object.</param>
        public DbRelationshipField(DbRelationshipField field)
        {
            // Reads go through the public getters, so a source whose column names were never set
            // hands the element names to this copy as explicit column names; later changes to its
            // element names no longer flow into its column names.
            ParentElementName = field.ParentElementName;
            ChildElementName = field.ChildElementName;
            ParentColumnName = field.ParentColumnName;
            ChildColumnName = field.ChildColumnName;
        }

        /// <summary>
        /// Gets or sets a String value that specifies the name of the parent element.
        /// </summary>
        /// <value>
        /// The Parent Element Name value.
        /// </value>
        /// <example>
        /// The following example demonstrates how to retrieve the name of the parent element.
        /// <code language="CS">
        /// DbRelationshipField Names = new DbRelationshipField();
        /// string ParentElementName = Names.ParentElementName;
        ///</code>
        ///</example>
        /// <example>
        /// The following example demonstrate how to set the name of the parent element.
        /// <code language="CS">
        /// DbRelationshipField Names = new DbRelationshipField();
        /// Names.ParentElementName = "sometestdata";
        ///</code>
        ///</example>
        [XmlAttribute]
        public string ParentElementName
        {
            get => _ParentElementName;
            set => _ParentElementName = value;
        }

        /// <summary>
        /// Gets or sets a String value that specifies the name of the child element.
        /// </summary>
        /// <value>
        /// The child element name value.
        /// </value>
        /// <example>
        /// The following example returns the child element name.
        /// <code language="CS">
        /// DbRelationshipField ChildName = new DbRelationshipField();
        /// string x = ChildName.ChildElementName;
        ///</code>
        ///</example>
        /// <example>
        /// The following example sets the child element name.
        /// <code language="CS">
        /// DbRelationshipField ChildName = new DbRelationshipField();
        /// ChildName.ChildElementName = "Child.XML";
        ///</code>
        ///</example>
        [XmlAttribute]
        public string ChildElementName
        {
            get => _ChildElementName;
            set => _ChildElementName = value;
        }

        /// <summary>
        /// Gets or sets a String value that specifies the name of the parent column.
        /// </summary>
        /// <value>
        /// The Parent column name value.
        /// </value>
        /// <example>
        /// The following example returns the parent column name.
        /// <code language="CS">
        /// DbRelationshipField ParentName = new DbRelationshipField();
        /// string x = ParentName.ParentColumnName;
        ///</code>
        ///</example>
        /// <example>
        /// The following example sets the parent column name.
        /// <code language="CS">
        /// DbRelationshipField ParentName = new DbRelationshipField();
        /// ParentName.ParentColumnName = "Hi.XML";
        ///</code>
        ///</example>
        [XmlAttribute]
        public string ParentColumnName
        {
            // Null or empty falls back to the parent element name, so an unset column name follows
            // the element name. Example: element "CustomerId" with no column name reads back as
            // "CustomerId".
            get =>
                !string.IsNullOrEmpty(_ParentColumnName)
                    ? _ParentColumnName
                    : ParentElementName;
            // Storing null or empty restores the fallback to ParentElementName instead of clearing
            // the value.
            set => _ParentColumnName = value;
        }

        /// <summary>
        /// Gets or sets a String value that specifies the name of the child column.
        /// </summary>
        /// <value>
        /// The Child column name value.
        /// </value>
        /// <example>
        /// The following example returns the child column name.
        /// <code language="CS">
        /// DbRelationshipField ChildName = new DbRelationshipField();
        /// string x = ChildName.ChildColumnName;
        ///</code>
        ///</example>
        /// <example>
        /// The following example sets the name of the child column name.
        ///<code language="CS">
        /// DbRelationshipField ChildName = new DbRelationshipField();
        /// ChildName.ChildColumnName = "childxml";
        ///</code>
        ///</example>
        [XmlAttribute]
        public string ChildColumnName
        {
            // Null or empty falls back to the child element name, so an unset column name follows
            // the element name. Example: element "OrderId" with no column name reads back as
            // "OrderId".
            get =>
                !string.IsNullOrEmpty(_ChildColumnName)
                    ? _ChildColumnName
                    : ChildElementName;
            // Storing null or empty restores the fallback to ChildElementName instead of clearing
            // the value.
            set => _ChildColumnName = value;
        }
    }
}
