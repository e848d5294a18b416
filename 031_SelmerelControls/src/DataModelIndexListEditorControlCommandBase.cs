/*
 * Shared base for the index list toolbar commands that binds each command to the editor control it
 * acts on. It disables commands for date-time dimensions and for inactive
 * VirtualDataModelEntityInfo instances.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public abstract class DataModelIndexListEditorControlCommandBase : CommandBaseWPF
{
	public DataModelIndexListEditorControlWPF IndexControl { get; set; }

	public override bool Enabled
	{
		get
		{
			if (base.Enabled && !(IndexControl.CurrentInstance is IDateTimeDimension))
			{
				return !(IndexControl.CurrentInstance is VirtualDataModelEntityInfo virtualDataModelEntityInfo) || virtualDataModelEntityInfo.IsActive;
			}
			return false;
		}
	}

	public DataModelIndexListEditorControlCommandBase(DataModelIndexListEditorControlWPF control)
	{
		IndexControl = control;
	}
}
