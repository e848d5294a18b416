/*
 * Commands for the role list screen. They share one static RoleListManagementControl that must be
 * assigned before they are used. Each Enabled getter combines selection rules with IsServerDown,
 * and PopupEnabled mirrors Enabled. Each Perform wraps the control calls in try/catch and shows
 * any exception in an error box. Commands that open a modal role dialog refresh the list once it
 * closes.
 */
using System;
using System.Linq;

using Selmerel.Core;
using Selmerel.IDE;

using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public abstract class RoleListControlCommandBase : ServerCommandBase
	{
		/// <summary>
		/// Static, so every role command instance reads the same control. Several Enabled getters
		/// dereference it without a null check.
		/// </summary>
		public static RoleListManagementControl RoleListManagementControl { get; set; }

		/// <summary>
		/// The null-conditional makes an unset control count as "nothing selected" instead of
		/// throwing.
		/// </summary>
		private bool IsSelectedUserNull => RoleListManagementControl?.SelectedRole == null;

		public override bool PopupEnabled => Enabled;


		/// <summary>
		/// Throwing here sends the localized prompt to the caller's catch block, which shows it via
		/// InfoBox.ShowError.
		/// </summary>
		protected void ThrowIfSelectionNull()
		{
			if (IsSelectedUserNull)
				throw new Exception(Messages.PleaseSelecteARole.Text);
		}

		protected void NotImplemented()
		{
			InfoBox.ShowMessage(Messages.ThisFeatureIsNotYetImplemented.Text);
		}
	}

	public class RoleListControlCommandRefreshList : RoleListControlCommandBase
	{
		public RoleListControlCommandRefreshList()
		{
			Name = nameof(RoleListControlCommandRefreshList);
			Descriptor = Commands.RoleListControlCommandRefreshList;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.Refresh16);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				// Reloads the roles from the control; any failure is shown, not propagated.
				RoleListManagementControl.RefreshList();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class RoleListControlCommandAddNewRole : RoleListControlCommandBase
	{
		public RoleListControlCommandAddNewRole()
		{
			Name = nameof(RoleListControlCommandAddNewRole);
			Descriptor = Commands.RoleListControlCommandAddNewRole;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.AddRole);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				var closeableForm = new FormAddNewRole
				{
					StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
				};

				// ShowDialog blocks until the form closes, and the list is refreshed whatever the
				// dialog result was.
				closeableForm.ShowDialog();
				RoleListManagementControl.RefreshList();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class RoleListControlCommandDeleteRole : RoleListControlCommandBase
	{
		/// <summary>
		/// Contains uses ordinary string equality, so only the exact upper-case "ROOT" is
		/// protected.
		/// </summary>
		readonly string[] UndeletableRoleList = { "ROOT" };
		public RoleListControlCommandDeleteRole()
		{
			Name = nameof(RoleListControlCommandDeleteRole);
			Descriptor = Commands.RoleListControlCommandDeleteRole;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.DeleteRole);
		}

		public override bool Enabled
		{
			// With one role, RoleCount > 1 is false and delete is disabled. With no selection the
			// name falls back to an empty string, which is not in the list, so the remaining
			// checks decide.
			get { return RoleListManagementControl.RoleCount > 1
					&& !UndeletableRoleList.Contains(RoleListManagementControl.SelectedRole?.Name?? string.Empty)
					&& !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				// The prompt text is a literal, not a localized string.
				var result = InfoBox.ShowYesNo("Are you sure you want to delete the role?");
				if (result == System.Windows.Forms.DialogResult.Yes)
				{
					// Deletion happens only on Yes; No leaves the list untouched.
					RoleListManagementControl.DeleteCurrentRole();
				}
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}

		}
	}

	public class RoleListControlCommandEditRoleResources : RoleListControlCommandBase
	{
		public RoleListControlCommandEditRoleResources()
		{
			// The same Name string is used by RoleListControlCommandEditRoleInfo.
			Name = "RoleListControlCommandEditRole";
			Descriptor = Commands.RoleListControlCommandEditRoleResources;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.EditRoleResources);
		}

		public override bool Enabled
		{
			// `== false` is false both for super-user roles and for a null selection, so either
			// disables editing resources.
			get { return RoleListManagementControl.SelectedRole?.IsSuperUser == false && !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();
				RoleCommandManager.OpenDocumentWindowEditRoleResource(RoleListManagementControl.SelectedRole);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class RoleListControlCommandEditRoleInfo : RoleListControlCommandBase
	{
		private const string RootRole = "ROOT";
		public RoleListControlCommandEditRoleInfo()
		{
			Name = "RoleListControlCommandEditRole";
			Descriptor = Commands.RoleListControlCommandEditRoleInfo;
			MenuImage = ToolbarImage = IconManager.GetImage(Images.EditRoleInfo);
		}

		public override bool Enabled
		{
			get
			{
				// A null selection gives null != "ROOT", which is true, so the command can be
				// enabled with nothing selected; Perform then reports the missing selection
				// through ThrowIfSelectionNull.
				return RoleListManagementControl.SelectedRole?.Name != RootRole && !IsServerDown();
			}
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();
				var closeableForm = new FormEditRoleInfo(RoleListManagementControl.SelectedRole);
				closeableForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				closeableForm.ShowDialog();
				RoleListManagementControl.RefreshList();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}

	public class RoleListControlCommandCreateCopyOfRole : RoleListControlCommandBase
	{
		public RoleListControlCommandCreateCopyOfRole()
		{
			this.Name = nameof(RoleListControlCommandCreateCopyOfRole);
			this.Descriptor = Commands.RoleListControlCommandCreateCopyOfRole;
			this.MenuImage = this.ToolbarImage = IconManager.GetImage(Images.CopyRole);
		}

		public override bool Enabled
		{
			get { return !IsServerDown(); }
		}

		protected override void Perform()
		{
			try
			{
				ThrowIfSelectionNull();

				// The role is cloned by XML serialization so the dialog edits a separate object.
				var copiedRole = XmlConverter.CloneWithXmlSerialization(RoleListManagementControl.SelectedRole, false);
				// Id 0 and an empty Name clear the copy's identity and name; its other fields keep
				// the source role's values.
				copiedRole.Id = 0;
				copiedRole.Name = string.Empty;

				var closeableForm = new FormEditRoleInfo(copiedRole)
				{
					StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen
				};

				closeableForm.ShowDialog();
				RoleListManagementControl.RefreshList();
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
