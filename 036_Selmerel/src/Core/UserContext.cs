/*
 * User state: identity and logon fields, plus a Personalizer holding defaults, warning flags and
 * MRU lists. The default, warning and MRU methods forward to the Personalizer's collections. Each
 * of them that changes data sets NeedsSaving so the caller knows to persist the context, while
 * reads leave it alone. NeedsSaving itself is kept out of XML, so a reloaded context starts with
 * it false.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable()]
    public class UserContext
    {
        /// <summary>
        /// Indexers reach the defaults list directly; only the setters mark the context as needing
        /// a save.
        /// </summary>
        public NextTimeDefault this[string name]
        {
            get => Defaults[name];
            set
            {
                Defaults[name] = value;
                NeedsSaving = true;
            }
        }

        public NextTimeDefault this[int index]
        {
            get => Defaults[index];
            set
            {
                Defaults[index] = value;
                NeedsSaving = true;
            }
        }

        public void DepositDefault(string name, string value)
        {
            NeedsSaving = true;
            Defaults.Deposit(name, value);
        }

        /// <summary>
        /// NeedsSaving is set before the call, so it stays true even when the list skips a null
        /// value or throws a CPException.
        /// </summary>
        public void SerializeAndDeposit(string name, object value)
        {
            NeedsSaving = true;
            Defaults.SerializeAndDeposit(name, value);
        }

        public string Retrieve(string name)
        {
            // return the deposited default
            return Defaults.Retrieve(name);
        }

        public object RetrieveAndDeserialize(string name, Type type)
        {
            // return the deposited default
            return Defaults.RetrieveAndDeserialize(name, type);
        }
        /// <summary>
        /// Same as RetrieveAndDeserialize with typeof(T); the result is still typed object and is
        /// null when missing or unreadable.
        /// </summary>
        public object Retrieve<T>(string name)
        {
            // return the deposited default
            return Defaults.RetrieveAndDeserialize(name, typeof(T));
        }

        /// <summary>
        /// Adds a new WarningFlag through WarningFlagList.Add without looking up an existing flag
        /// under that name first.
        /// </summary>
        public void AddWarning(string name, bool flag)
        {
            Personalizer.Warnings.Add(name, flag);
            NeedsSaving = true;
        }

        /// <summary>
        /// Returns true when no flag is stored under the name, so warnings are on until switched
        /// off.
        /// </summary>
        public bool IsWarningOn(string name)
        {
            return Personalizer.Warnings.Retrieve(name);
        }

        public int IndexOfDefault(string name)
        {
            return Defaults.IndexOf(name);
        }

        public void RemoveDefault(string name)
        {
            Defaults.Remove(name);
            NeedsSaving = true;
        }

        public void AddDefault(NextTimeDefault ntd)
        {
            Defaults.Add(ntd);
            NeedsSaving = true;
        }

        public bool ContainsDefault(string name)
        {
            return Defaults.Contains(name);
        }

        public void AddMruInstance(string objectName, string instanceName, string instanceDescription,
            string additionalInfo = null, DatabaseInfo dbInfo = null)
        {
            Personalizer.MruManager.AddInstance(objectName, instanceName, instanceDescription, additionalInfo, dbInfo);
            NeedsSaving = true;
        }

        public void RemoveMruInstance(string objectName, string instanceName)
        {
            Personalizer.MruManager.RemoveInstance(objectName, instanceName);
            NeedsSaving = true;
        }

        public IEnumerable<MruItem> GetListForDisplay(string objectName)
        {
            return Personalizer.MruManager.GetListForDisplay(objectName);
        }

        public Guid UsageId { get; set; }
        public bool IsAdminUser { get; set; }
        public int PriorAttempts { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string UserLogin { get; set; }
        public Selmerel.DataContracts.Organization Organization { get; set; }
        public string UserAuthenticationProvider { get; set; }
        public DateTime LoginTime;

        public LogonStatus LogonStatus { get; set; } = LogonStatus.NotLoggedIn;


        public Personalizer Personalizer { get; set; } = new Personalizer();

        /// <summary>
        /// Both UserName and FullUserName come from Name.
        /// </summary>
        public UserInfo ToUserInfo() => new UserInfo
        {
            Email = this.Email,
            UserName = Name,
            FullUserName = this.Name
        };


        /// <summary>
        /// OrganizationId is null when no Organization is set.
        /// </summary>
        public User ToUser() => new User()
        {
            EmailAddress = Email,
            UserName = this.Name,
            OrganizationId = Organization?.Id,
            IsSuperUser = IsAdminUser
        };

        /// <summary>
        /// Read through Personalizer on each access, so assigning a new Personalizer also swaps the
        /// defaults.
        /// </summary>
        private NextTimeDefaultList Defaults => Personalizer.Defaults;

        public WebAuthentication WebAuthentication { get; set; }

        [XmlIgnore]
        public bool NeedsSaving { get; set; }

        public bool LockAfterMaxAttempts = true;
        public int MaxAttempts = 3;
        private bool _autoLogin = true;

        public bool AutoLogin
        {
            get => _autoLogin;
            set
            {
                // Assigning the current value returns early, so only a real change marks the
                // context for saving.
                if (_autoLogin == value)
                    return;

                _autoLogin = value;
                NeedsSaving = true;
            }
        }

        public bool? IsB2CLocalAccount { get; set; } = false;
        public string B2CPolicyName { get; set; } = "B2C_1_signin_local_account";

        public string ContainerID { get; set; } = string.Empty;
    }
}
