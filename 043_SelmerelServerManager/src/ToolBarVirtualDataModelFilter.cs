/*
 * Offers a combo box of the project's virtual data model files and, on selection, stores the
 * chosen model's Id on a job list's filter. FillCombo asks the project controller for files with
 * the virtual data model extension. Each file is wrapped in a PathItem that displays the file name
 * but keeps the full UNC path. The selection handler reads that path, deserializes the XML into a
 * DataModelDocumentVirtual and writes its Id, creating the filter first if it is null.
 */
using Selmerel.BaseControls.Common;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.Core;
using Selmerel.Transfer;
using System;

namespace Selmerel.ServerManager
{
	public class ToolBarVirtualDataModelFilter : UiBarComboBoxCommand
    {
        public ToolBarVirtualDataModelFilter(JobInfoListControlWPF jobInfoListControl)
            : base(
                Strings.JobStatusFilter,
                    Strings.JobStatusFilter, Localizable.Menu.VirtualModelFilter, -1)
        {
	        JobInfoListControl = jobInfoListControl;
			Style = UserInterface.Enums.SelmerelBarComboBoxCommandStyle.Normal;
			SelectedIndexChanged += combo_SelectedIndexChanged;
			ToolTipEnabled = true;
			ToolTipText = Localizable.Menu.VirtualModelFilter;
			FillCombo();
		}

        JobInfoListControlWPF JobInfoListControl { get; }

        /// <summary>
        /// Combo item whose ToString gives the displayed text, while UncPath is kept for loading
        /// the file.
        /// </summary>
        private class PathItem
        {
            public PathItem(string uncPath, string description)
            {
                UncPath = uncPath;
                Description = description;
            }

            public string UncPath { get; }

            string Description { get; }

            public override string ToString()
            {
                return Description;
            }
        }

        void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            var combo = (ISelmerelBarComboBoxCommand)sender;
			// Items hold PathItem objects, so the selected index maps straight back to a path.
			var obj = (PathItem)Items[combo.SelectedIndex];
            var filePath = obj.UncPath;
            // The file is loaded and deserialized afresh on every selection.
            var doc = (DataModelDocumentVirtual)(XmlConverter.GetObjectFromXml(XmlConverter.LoadXmlFromFile(filePath),
                typeof(DataModelDocumentVirtual)))!;

            // Creates an empty filter when none exists so the Id has somewhere to go.
            JobInfoListControl.JobListFilter ??= new JobListFilter();
            if (JobInfoListControl.JobListFilter != null)
                JobInfoListControl.JobListFilter.Id = doc.Id;
        }

        void FillCombo()
        {
			Items.Clear();

			// A null IDE instance or project controller yields null, and the combo then stays
			// empty.
			var files = IdeManager.Instance?.ProjectController?.FindFilesForExtension((FileType.DataModelVirtual).GetExtention());

			if (files != null)
				foreach (var filePath in files)
				{
					// The description shown in the combo is the file name taken from the UNC path.
					Items.Add(new PathItem(filePath.UncPath, FilePath.GetFileName(filePath.UncPath)));
				}

        }
    }
}
