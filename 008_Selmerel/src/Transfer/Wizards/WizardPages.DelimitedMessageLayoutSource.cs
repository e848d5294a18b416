/*
 * Source-side delimited layout page: the constructor installs an editable
 * SourceDelimitedFieldsEditor, and on each setting change the page points that editor at the
 * setting's source layout and marks a layout build as needed when the source has no fields yet.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "LayoutPage",
        Title = "Source Fields",
        Tooltip = "Review source file layout. You can refresh layout by clicking on the refresh icon.")]
	public class WizardPageMessageDelimitedLayoutSource : WizardPageDelimitedLayout, ISourceLayoutPage
    {
        private IContainer components;
        protected override string LayoutCustomPropertyName
        {
            get { return @"GridLayoutDelimitedSource"; }
        }

        public WizardPageMessageDelimitedLayoutSource()
		{
			InitializeComponent();

			// Created in the constructor, so the editor exists by the time OnSettingChanged
			// attaches the source layout to it.
			FieldsEditor = new SourceDelimitedFieldsEditor();
            FieldsEditor.ReadOnly = false;
		}

        protected override void OnSettingChanged()
        {
            base.OnSettingChanged();

            FieldsEditor.CurrentInstance = Setting.Source;

            // Zero fields sets IsLayoutBuildNeeded; with one or more fields the flag is left as it
            // was, not cleared.
            if (Setting.Source.Fields.Count == 0)
            {
                IsLayoutBuildNeeded = true;
            }
            
            base.OnSettingChanged();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
