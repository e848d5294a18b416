/*
 * Models user accounts for the persistence layer. User holds identity, authentication and
 * organization fields and keeps its roles and API products as XML strings that GetRoles and
 * GetAPIProducts parse on demand, with the roles cached until XmlData changes. LicenseUser and
 * UsageUser reuse that shape in their own tables and add a license key. The query filter classes
 * declare equality filters over the same tables, and AuthModel is a separate payload whose token
 * and expiry fields carry snake-case JSON names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [PersistableTable]
    public class User : PersistableTableBase, INotifyPropertyChanged, IPersistableCacheItem
    {
        /// <summary>
        /// Whether this user is an organization or a team or individual. 
        /// </summary>
        public UserAccountType AccountType { get; set; } = UserAccountType.Organization;

        /// <summary>
        /// Leaves every property at its default, so AccountType starts as Organization.
        /// </summary>
        public User() { }

        /// <summary>
        /// The table that holds these rows, named after the class (see the PersistableTable attribute).
        /// </summary>
        public static TableInfo UserTable => new(nameof(User));



        /// <summary>
        /// Copies the identity fields and the authentication provider from the registration model,
        /// with Email going to EmailAddress; password, roles, organization and lockout state keep
        /// their defaults.
        /// </summary>
        public User(RegisterModel model)
        {
            UserName = model.UserName;
            EmailAddress = model.Email;
            FirstName = model.FirstName;
            MiddleName = model.MiddleName;
            LastName = model.LastName;
            UserAuthenticationProvider = model.UserAuthenticationProvider;
        }

        /// <summary>
        /// Copies only the user name, email address and name parts; provider, roles XML, API
        /// products, organization and password fields are not carried over, and AccountType is the
        /// default Organization.
        /// </summary>
        public User(User user)
        {
            UserName = user.UserName;
            EmailAddress = user.EmailAddress;
            FirstName = user.FirstName;
            MiddleName = user.MiddleName;
            LastName = user.LastName;
        }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string UserName { get; set; }

        public bool IsLockedOut { get; set; }

        public bool EmailConfirmed { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>
        /// Enables UserStore to differentiate between a user and another user 
        /// with the same name and password, because such scenerios are 
        /// possible when users are registering for the first time
        /// </summary>
        public string SecurityStamp { get; set; }

        /// <summary>
        /// CacheKey also returns this value.
        /// </summary>
        public string NormalizedEmailAddress { get; set; }

        /// <summary>
        /// This property is not persisted, and every assignment raises PropertyChanged for
        /// "Include", even when the value is unchanged.
        /// </summary>
        [PersistableColumnIgnore]
        public bool Include
        {
            get { return _Include; }
            set
            {
                _Include = value;

                OnPropertyChanged("Include");
            }
        }
        private bool _Include;

        /// <summary>
        /// Stored with the Guid column flag; because it is nullable, a user can be saved with no
        /// organization id.
        /// </summary>
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
        public Guid? OrganizationId { get; set; }

        /// <summary>
        /// Unlike PasswordHash below, this carries PersistableColumnIgnore, so only the hash is
        /// mapped to a column.
        /// </summary>
        [PersistableColumnIgnore]
        public string Password { get; set; } //added so that UserController in Server has acccess to password without fetching from database

        /// <summary>
        /// Not persisted; because it is nullable, null stays distinct from an explicit false.
        /// </summary>
        [PersistableColumnIgnore]
        public bool? IsSuperUser { get; set; }

        public string PasswordHash { get; set; }

        public UserAuthenticationProvider UserAuthenticationProvider { get; set; }

        public global::Platform Platform { get; set; }

        /// <summary>
        /// Backing XML for the roles array, read by GetRoles and written by SetRoles.
        /// </summary>
        private string _xmlData;

        public string XmlData
        {
            get
            {
                return _xmlData;
            }
            set
            {
                // Only a different value clears _cachedRoles, so assigning the same XML again
                // keeps the parsed roles.
                if (_xmlData != value)
                {
                    _xmlData = value;
                    _cachedRoles = null;
                }
            }
        }

        /// <summary>
        /// Holds the XML text of a List&lt;APIProduct&gt;, which GetAPIProducts parses anew on
        /// every call.
        /// </summary>
        public string APIProducts { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds the roles parsed from XmlData, or null before the first parse and after any change
        /// to XmlData.
        /// </summary>
        private string[] _cachedRoles = null;

        /// <summary>
        /// Returns the cached array itself, so a caller that changes its elements changes what
        /// later calls see. A blank XmlData yields a new empty array on each call and caches
        /// nothing.
        /// </summary>
        public string[] GetRoles()
        {
            if (_cachedRoles != null)
            {
                return _cachedRoles;
            }

            if (string.IsNullOrWhiteSpace(this.XmlData))
            {
                return new string[] { };
            }

            _cachedRoles = (string[])XmlConverter.XmlToClassObject(XmlData, typeof(string[]));

            return _cachedRoles;
        }

        /// <summary>
        /// Serializes the array with XmlSerializer into XmlData; going through the XmlData setter
        /// clears the cached roles, so the next GetRoles parses the new XML.
        /// </summary>
        public void SetRoles(string[] roles)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(string[]));
            using (StringWriter stringWriter = new StringWriter())
            {
                xmlSerializer.Serialize(stringWriter, roles);
                this.XmlData = stringWriter.ToString();
            }
        }

        /// <summary>
        /// Each call deserializes a fresh list, so edits to it take effect only after the list is
        /// passed to SetAPIProducts.
        /// </summary>
        public List<APIProduct> GetAPIProducts()
        {
            if (string.IsNullOrWhiteSpace(this.APIProducts))
            {
                return new List<APIProduct>();
            }

            return (List<APIProduct>)XmlConverter.XmlToClassObject(this.APIProducts, typeof(List<APIProduct>));
        }

        /// <summary>
        /// Compares Rolename with ordinal, case-sensitive string equality and returns the first
        /// match, or null when no product matches.
        /// </summary>
        public APIProduct GetAPIProduct(string name)
        {
            return GetAPIProducts().Where(app => app.Rolename == name).FirstOrDefault();
        }

        public void SetAPIProducts(List<APIProduct> apiProducts)
        {
            this.APIProducts = XmlConverter.ClassObjectToXml(apiProducts, typeof(List<APIProduct>));
        }

        /// <summary>
        /// Mapped to the NormalizedEmailAddress column and always equal to that property.
        /// </summary>
        [PersistableColumn(ColumnName = "NormalizedEmailAddress")]
        public string CacheKey => NormalizedEmailAddress;
    }
    /// <summary>
    /// Element type of the XML list held in User.APIProducts.
    /// </summary>
    public class APIProduct
    {
        public string Rolename;
        public bool IsActivated;
    }

    /// <summary>
    /// Stored in the LicenseUser table, with Key and IsStaff added to the inherited user fields.
    /// </summary>
    [PersistableTable(TableName = @"LicenseUser")]
    public class LicenseUser : User
    {
        /// <summary>
        /// License key generated based on license plans.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// True if Selmerel is using this
        /// </summary>
        public bool IsStaff { get; set; }

        /// <summary>
        /// These private new declarations hide the inherited properties only inside LicenseUser;
        /// outside code that names them on a LicenseUser still binds to User's public properties.
        /// </summary>
        private new string APIProducts { get; set; }

        private new Guid? OrganizationId { get; set; }

        private new UserAuthenticationProvider UserAuthenticationProvider { get; set; }

        private new global::Platform Platform { get; set; }

        public LicenseUser() { }

        /// <summary>
        /// Reuses the User registration mapping, so Key and IsStaff stay unset.
        /// </summary>
        public LicenseUser(RegisterModel model) : base(model) { }

    }

    /// <summary>
    /// Same shape as User plus Key, stored in the UsageUser table; unlike LicenseUser, it hides
    /// none of the inherited properties.
    /// </summary>
    [PersistableTable(TableName = @"UsageUser")]
    public class UsageUser : User
    {
        /// <summary>
        /// License key generated based on license plans.
        /// </summary>
        public string Key { get; set; }

        public UsageUser() { }

        public UsageUser(RegisterModel model) : base(model) { }
    }

    /// <summary>
    /// Query filter for the User table in which every attributed property is an equality test;
    /// OrganizationId is a string here, although User stores it as a Guid?.
    /// </summary>
    [System.Serializable]
    [PersistableTable(TableName = @"User")]
    public class UserQueryFilter : PersistableFilterBase
    {
        /// <summary>
        /// UserName
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string UserName { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public long Id { get; set; }

        /// <summary>
        /// FirstName
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string FirstName { get; set; }

        /// <summary>
        /// LastName
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string LastName { get; set; }

        /// <summary>
        /// Name by which the license user is identified. Usually this
        /// is a username
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string NormalizedEmailAddress { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string OrganizationId { get; set; }

        [PersistableColumnIgnore]
        /// <summary>
        /// If true, all users are included otherwise only the users for the organization
        /// are included.
        /// </summary>
        public bool ShowAllUsers { get; set; }
    }

    /// <summary>
    /// Only AuthToken and Expires_In_Secs carry JsonProperty names, access_token and expires_in.
    /// </summary>
    public class AuthModel
    {
        public long UserId { get; set; }

        [JsonProperty(PropertyName = "access_token")]
        public string AuthToken { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public Double Expires_In_Secs { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public string Roles { get; set; }

        public global::Platform Platform { get; set; }

        public bool? IsSuperUser { get; set; }

        public string OrganizationId { get; set; }

        public UserAuthenticationProvider UserAuthenticationProvider { get; set; }
    }

    /// <summary>
    /// Applies the inherited user filters plus Key and IsStaff to the LicenseUser table.
    /// </summary>
    [PersistableTable(TableName = @"LicenseUser")]
    public class LicenseUserQueryFilter : UserQueryFilter
    {
        /// <summary>
        /// License key
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Key { get; set; }

        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public bool IsStaff { get; set; }
    }


    /// <summary>
    /// Applies the inherited user filters plus Key to the UsageUser table.
    /// </summary>
    [PersistableTable(TableName = @"UsageUser")]
    public class UsageUserQueryFilter : UserQueryFilter
    {
        /// <summary>
        /// License key
        /// </summary>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Key { get; set; }
    }
}
