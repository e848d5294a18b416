/*
 * Maps rows of the User table onto a user record: id, names, email, password hash, confirmation
 * and lockout state, XML data, security stamp and audit columns. Id carries the PrimaryKey and
 * SystemGenerated flags, Name carries NotNull, and ErrorInfo carries the Xml flag. Status,
 * IsActive, Role and ResourcePermissionsID have no PersistableColumn attribute. They ride along on
 * the object next to the mapped columns.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    [Serializable]
    [PersistableTable(TableName = "User")]
    public class RoleUserWithPermission
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey |
                                 PersistableColumnFlags.SystemGenerated)]
        public long Id { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
        public string Name { get; set; }

        [PersistableColumn]
        public string Description { get; set; }

        [PersistableColumn]
        public string FirstName { get; set; }

        [PersistableColumn]
        public string MiddleName { get; set; }

        [PersistableColumn]
        public string LastName { get; set; }


        [PersistableColumn]
        public string UserName { get; set; }

        [PersistableColumn]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Nothing in this class keeps this value in step with EmailAddress; each is set on its
        /// own.
        /// </summary>
        [PersistableColumn]
        public string NormalizedEmailAddress { get; set; }

        /// <summary>
        /// Holds a hash as given; this class does no hashing of its own.
        /// </summary>
        [PersistableColumn]
        public string PasswordHash { get; set; }

        [PersistableColumn]
        public bool EmailConfirmed { get; set; }


        [PersistableColumn]
        public bool IsLockedOut { get; set; }

        [PersistableColumn]
        public string XmlData { get; set; }

        [PersistableColumn]
        public string SecurityStamp { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy)]
        public string CreatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy)]
        public string UpdatedBy { get; set; }

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }

        /// <summary>
        /// Virtual, unlike the other columns, so a subclass can override it.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public virtual DateTime UpdateDtTm { get; set; }

        /// <summary>
        /// Not marked as a column, yet GetTableColumns still lists it, because that method skips
        /// only properties marked PersistableColumnIgnore.
        /// </summary>
        public string Status
        {
            get;
            set;
        }

        /// <summary>
        /// Holds a whole ErrorInfo object in one column marked with the Xml flag.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ErrorInfo ErrorInfo { get; set; }

        public bool IsActive { get; set; }


        /// <summary>
        /// The role and permission id sit on the object beside the User columns without any column
        /// attribute.
        /// </summary>
        public string Role { get; set; }
        public long ResourcePermissionsID { get; set; }


    }
}
