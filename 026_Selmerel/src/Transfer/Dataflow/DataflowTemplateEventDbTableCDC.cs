/*
 * Declares the DB table modified event template on the event base, keeping the Events category and
 * type while replacing the placeholder icon. It uses one string for both its name and its name
 * prefix, and its editor runs a database-info page followed by two table event pages.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateEventDbTableCdc : DataflowTemplateEventBase
	{
		public DataflowTemplateEventDbTableCdc()
		{
			Name = NamePrefix = "DBTableCDC";
			Description = "DB Table Modified Event";
			Image = IconManager.GetImage("DatabaseTriggerEvent16");

			// AddRange appends, so any commands already placed in ContextCommandTypes by the base
			// constructor stay ahead of these two table commands.
			ContextCommandTypes.AddRange(new ICommand[]
			{
				new DataflowCommandCdcTableCreateAll(), 
				new DataflowCommandCdcTableScriptAll()
			});
		}

		public override Type[] GetEditorPages()
		{
			return new[]
				   {
					   typeof(WizardPageDataflowDbInfoBaseWPF),
					   typeof(WizardPageDbTableCdcEvent),
					   typeof(WizardPageCdcTableCdcEvent)
				   };
		}
	}
}
