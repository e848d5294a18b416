/*
 * Declares the submission destination as a map template in the Services category, with a
 * web-service event icon. Its editor runs three portal wizard pages in order: login info, target
 * layouts, then the details of those layouts.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowActionTemplateSubmissionDest : DataflowTemplateMap
	{
		public DataflowActionTemplateSubmissionDest()
		{
			Category = Localizable.TemplateCategories.Services;
			Name = "SubmissionDest";
			Descriptor = Localizable.FlowTemplates.SubmissionDest;
			Image = IconManager.GetImage("WebServiceEvent16");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
				   {
					   typeof(WizardPagePortalLoginInfo),
					   typeof(WizardPagePortalTargetLayouts),
					   typeof (WizardPagePortalTargetLayoutDetails)
				   };
		}
	}
}
