/*
 * Input layout page for REST/OpenAPI; it supplies RestApiInputLayoutEditorWPF and inherits
 * everything else from WizardPageRestOpenApiLayoutBaseWPF.
 */
using System;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "",
					Title = "Input Layout",
					Tooltip = "Input Layout")]
	public class WizardPageRestApiInputLayoutWPF : WizardPageRestOpenApiLayoutBaseWPF
	{
		protected override Type EditorControlType => typeof(RestApiInputLayoutEditorWPF);
	}
}
