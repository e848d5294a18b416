/*
 * Dialog that lets the user pick a background colour for each licensed diagram canvas type. On
 * load, it adds one colour section for each licensed module and preselects the colour saved for
 * that module and the current colour scheme. OK writes each section's colour to the user context
 * as an ARGB int under a per-section key, then recolours every open diagram document. Reset
 * selects the first colour in every section without saving anything. Cancel or Escape closes the
 * dialog without saving.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE.Diagram;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.QueryEditor
{
    public partial class ChangeCanvasColorFormWPF : BaseWindowWpf
    {
        /// <summary>
        /// Supplies the colour and icon dictionaries for each canvas type, and the Fill methods
        /// read from it.
        /// </summary>
        private CanvasColorHelper CanvasColors { get; } = new CanvasColorHelper();

        public ChangeCanvasColorFormWPF()
        {
            InitializeComponent();
            // The Escape handler is attached in Load and removed in Unloaded, so it is only live
            // while the window is shown.
            Loaded += ChangeCanvasColorForm_Load;
            Unloaded += ChangeCanvasColorFormWPF_Unloaded;
        }

        private void ChangeCanvasColorFormWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            KeyDown -= ProcessDialogKey;
        }

        private void ChangeCanvasColorForm_Load(object sender, EventArgs e)
        {
            Icon = IconManager.GetIcon(Images.ChangeCanvasColor);
            FillColorSelector();
            KeyDown += ProcessDialogKey;
        }

        private void FillColorSelector()
        {
            // Each check adds at most one section, and some modules accept either of two licence
            // item names. With no matching licence the panel stays empty, and OK then saves
            // nothing.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDataflow"))
                FillDataflowColorSelector();
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow")
                || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleWorkflow2"))
                FillWorkflowColorSelector();
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDataModel")
                || JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleDatamodel"))
                FillDataModelColorSelector();
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleRealTimeDataflow"))
                FillApiFlowColorSelector();
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
                FillAiFlowColorSelector();
        }

        private void SetUserSelectedColor(ChangeCanvasColorSectionWPF section)
        {
            // The key joins the item name, "UserBackground" and the current colour scheme type, so
            // each scheme keeps its own choice. A missing value, or one that is not an int, falls
            // back to the first colour.
            if (!(JaldaLinContext.UserContext.RetrieveAndDeserialize($"{section.ItemName}UserBackground{IdeForm.VisualColorSchemaType}", typeof(int)) is int background))
            {
                section.SelectedIndex = 0;
                return;
            }

            // A stored colour is matched by its ARGB value, not by reference, because the saved
            // int is all that survives between sessions.
            foreach (var colorName in section.Colors.Keys)
            {
                if (background == ToArgb(section.Colors[colorName]))
                {
                    section.SelectedColor = section.Colors[colorName];
                    return;
                }
            }

            // The saved value no longer matches any offered colour, for example after the palette
            // changed, so the first entry is used.
            section.SelectedIndex = 0;
        }

        private int ToArgb(Brush brush)
        {
            // Every brush passed here must be a SolidColorBrush, or the cast throws.
            var color = ((SolidColorBrush)brush).Color;
            // The bytes are packed as A, R, G, B from high to low. For example A=255, R=16, G=32,
            // B=48 gives 0xFF102030, which is negative as an int. That is harmless because both
            // the saved and the compared values come from this method.
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        private void FillDataflowColorSelector()
        {
            CanvasColors.GetDataflowColors(out var colors, out var icons);

            var section = new ChangeCanvasColorSectionWPF(
                "Dataflow",
                IconManager.GetImage(Images.DataFlow50),
                colors,
                icons
            );

            SetUserSelectedColor(section);
            // The selection is set before the section goes into the panel. Reset and OK later walk
            // the panel children and cast each one to a section.
            sectionsPanel.Children.Add(section);
        }

        private void FillWorkflowColorSelector()
        {
            CanvasColors.GetWorkflowColors(out var colors, out var icons);

            var section = new ChangeCanvasColorSectionWPF(
                "Workflow",
                IconManager.GetImage(Images.WorkFlow50),
                colors,
                icons
            );

            SetUserSelectedColor(section);
            sectionsPanel.Children.Add(section);
        }

        private void FillDataModelColorSelector()
        {
            CanvasColors.GetDataModelColors(out var colors, out var icons);

            var section = new ChangeCanvasColorSectionWPF(
                "Data Model",
                IconManager.GetImage(Images.DataModel50),
                colors,
                icons
            );

            SetUserSelectedColor(section);
            sectionsPanel.Children.Add(section);
        }

        private void FillApiFlowColorSelector()
        {
            CanvasColors.GetApiFlowColors(out var colors, out var icons);

            var section = new ChangeCanvasColorSectionWPF(
                "API Flow",
                IconManager.GetImage(Images.API50),
                colors,
                icons
            );

            SetUserSelectedColor(section);
            sectionsPanel.Children.Add(section);
        }
        
        private void FillAiFlowColorSelector()
        {
            CanvasColors.GetAiFlowColors(out var colors, out var icons);

            var section = new ChangeCanvasColorSectionWPF(
                "AI Flow",
                IconManager.GetImage(Images.AiFlowAgent),
                colors,
                icons
            );

            SetUserSelectedColor(section);
            sectionsPanel.Children.Add(section);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            // This only changes the combo selections; the user context changes only when OK is
            // pressed.
            foreach (var control in sectionsPanel.Children)
            {
                var section = (ChangeCanvasColorSectionWPF)control;
                section.SelectedIndex = 0;
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            foreach (ChangeCanvasColorSectionWPF section in sectionsPanel.Children)
            {
                // The key format must stay the same as the one read in SetUserSelectedColor, or
                // saved colours will not be found again.
                var serializationKey = $"{section.ItemName}UserBackground{IdeForm.VisualColorSchemaType}";
                JaldaLinContext.UserContext.SerializeAndDeposit(serializationKey, ToArgb(section.SelectedColor));
            }

            // Every open document is visited, and RefreshCanvas skips the ones that are not
            // diagram windows.
            foreach (var document in IdeManager.Instance.GetDocuments())
            {
                RefreshCanvas(document);
            }

            Close();
        }

        /// <summary>
        /// The diagram window reads the newly saved colour itself; nothing is passed to it here.
        /// </summary>
        private static void RefreshCanvas(IDocumentWindowContentControl document)
        {
            (document as DocumentWindowDiagramWpf)?.SetDiagramColor();
        }

        protected void ProcessDialogKey(object sender, KeyEventArgs e)
        {
            // Only Escape is handled here, and it closes the dialog without saving.
            if (e.Key == Key.Escape)
                Close();
        }
    }
}
