/*
 * Describes optional warning dialogs and tracks whether each one is enabled for the current user.
 * WarningMessage holds a warning's texts, buttons, icon and default flag, and WarningMessageList
 * is a lazily created shared list of them keyed by name. Flags changed by the user live in the
 * personalizer's warning list and override the default. GetListForOptionsUI hands out copies
 * carrying those user values, and SaveListFromOptionsUI writes back only the values that differ
 * from the default.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    [Serializable]
	public class WarningMessage : NamedBase
	{
		public string Description {
			get;
			set;
		}

		public string MessageText {
			get;
			set;
		}

		public string CheckboxText {
			get;
			set;
		}

		public bool FlipCheckBoxValue {
			get;
			set;
		}

		public bool DefaultFlag {
			get;
			set;
		}

		public MessageBoxButtons Buttons {
			get;
			set;
		}

		public MessageBoxDefaultButton DefaultButton {
			get;
			set;
		}

		public MessageBoxIcon Icon {
			get;
			set;
		}

		/// <summary>
		/// Null means the user has no override. It is excluded from XML because the per-user flag
		/// list holds this value.
		/// </summary>
		[XmlIgnore]
		public bool? UserValue {
			get;
			set;
		}

		/// <summary>
		/// The defaults give a Yes/No box with an exclamation icon and No preselected.
		/// </summary>
		public WarningMessage()
		{
			this.Icon = MessageBoxIcon.Exclamation;
			this.Buttons = MessageBoxButtons.YesNo;
			this.DefaultButton = MessageBoxDefaultButton.Button2;
			this.CheckboxText = Strings.ShowThisWarningInFuture;
		}

		/// <summary>
		/// Copies every property, including UserValue, so the options UI can edit copies without
		/// changing the shared list.
		/// </summary>
		public WarningMessage(WarningMessage source) 
		{
			this.Name = source.Name;
			this.Description = source.Description;
			this.MessageText = source.MessageText;
			this.CheckboxText = source.CheckboxText;
			this.FlipCheckBoxValue = source.FlipCheckBoxValue;
			this.DefaultFlag = source.DefaultFlag;
			this.Buttons = source.Buttons;
			this.DefaultButton = source.DefaultButton;
			this.Icon = source.Icon;
			this.UserValue = source.UserValue;
		}
	}

	public class WarningMessageList : NamedObjectList<WarningMessage>
	{
		private static WarningMessageList _Instance;

		public static WarningMessageList Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new WarningMessageList();
				}
				return _Instance;
			}
		}

		private WarningFlagList UserFlagList
		{
			get
			{
				return JaldaLinContext.UserContext.Personalizer.Warnings;
			}
		}

		private WarningMessageList()
		{
		}

		public bool GetFlag(string warningName)
		{
			if (UserFlagList.Contains(warningName))
			{
				return UserFlagList[warningName].Flag;
			}
			// Names without a user entry fall back to the warning's DefaultFlag.
			return this[warningName].DefaultFlag;
		}

		public void SetFlag(string name, bool flag)
		{
			if (UserFlagList.Contains(name))
			{
				UserFlagList[name].Flag = flag;
				return;
			}
			UserFlagList.Add(name, flag);
		}

		public WarningMessage[] GetListForOptionsUI()
		{
			var list = new System.Collections.Generic.List<WarningMessage>();
			foreach (WarningMessage message in this)
			{
				var newMessage = new WarningMessage(message);
				if (UserFlagList.Contains(newMessage.Name))
				{
					newMessage.UserValue = UserFlagList[newMessage.Name].Flag;
				}
				list.Add(newMessage);
			}
			return list.ToArray();
		}

		public void SaveListFromOptionsUI(WarningMessage[] messages)
		{
			foreach (WarningMessage message in messages)
			{
				if (message.UserValue.HasValue)
				{
					// A value equal to the default is removed rather than stored, so a later
					// change to DefaultFlag applies to this user again.
					if (message.UserValue.Value != message.DefaultFlag)
					{
						SetFlag(message.Name, message.UserValue.Value);
					}
					else
					{
						RemoveFlagFromUserList(message);
					}
				}
				else
				{
					RemoveFlagFromUserList(message);
				}
			}
		}

		private void RemoveFlagFromUserList(WarningMessage message)
		{
			if (UserFlagList.Contains(message.Name))
			{
				UserFlagList.Remove(message.Name);
			}
		}
	}
}
