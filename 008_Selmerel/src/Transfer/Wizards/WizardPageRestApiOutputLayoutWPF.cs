/*
 * Output layout page for REST/OpenAPI: advancing needs the base checks plus valid multipart info
 * from the editor, and Clean clears the base state before the editor's.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "", Title = "Output Layout", Tooltip = "Output Layout")]
	public class WizardPageRestApiOutputLayoutWPF : WizardPageRestOpenApiLayoutBaseWPF
	{
		protected override Type EditorControlType => typeof(RestApiOutputLayoutEditorWPF);

		private RestApiOutputLayoutEditorWPF _restApiOutputLayoutEditorWPF => editorControl as RestApiOutputLayoutEditorWPF;

		/// <summary>
		/// A missing editor yields null, which is not equal to true, so the page blocks.
		/// </summary>
		public override bool CanMoveNext
			=> base.CanMoveNext && _restApiOutputLayoutEditorWPF?.MultipartInfoValid() == true;

		public override void Clean()
		{
			base.Clean();
			_restApiOutputLayoutEditorWPF?.Clean();
		}
	}
}
