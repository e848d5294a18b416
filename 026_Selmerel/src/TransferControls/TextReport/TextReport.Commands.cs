/*
 * Provides the toolbar and context-menu commands of a text report-mining editor: a font combo,
 * commands that act on the node selected in the report layout tree, and commands that act on the
 * export setting selected in the export-setting browser. Every tree command derives from
 * ReportTreeCommandBase, which holds the tree, the mining browser and the export-setting browser
 * as settable properties and derives selection state from them. Each Enabled getter gates its
 * command on that state, and Perform mostly passes the selected node to a ReportMiningBrowser
 * method, so the host must assign those properties before either runs. Export-setting commands
 * instead take their browser from ContextControl when constructed and act on its selected setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Transfer.Cobol;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using System.Data;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls.TextReport;

#region Fonts and Sizes

/// <summary>
/// Toolbar combo for choosing a font family, created with a placeholder image and a tooltip.
/// </summary>
class ToolbarButtonCommandFontFamilyCombo : UiBarComboBoxCommand
{
	public ToolbarButtonCommandFontFamilyCombo() : base("Font", "FontFamily", "Fonts", -1)
	{
        this.Style = SelmerelBarComboBoxCommandStyle.Normal;
		this.Image = IconManager.MissingIconImage;
		// The handler is attached once per instance, in the constructor, so each combo instance
		// raises into its own handler.
		this.SelectedIndexChanged += new EventHandler<EventArgs>(combo_SelectedIndexChanged);
        ToolTipEnabled = true;
        ToolTipText = "Select a font";
    }

    void combo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The sender is cast to the combo interface, so raising this event from any other sender
        // type would throw InvalidCastException.
        var selectedItem = ((ISelmerelBarComboBoxCommand)sender).SelectedItem;
    }
}
#endregion

/// <summary>
/// Shared base for the report tree commands; it turns the assigned tree and browser into selection
/// facts that the derived Enabled getters combine.
/// </summary>
public abstract class ReportTreeCommandBase : Selmerel.IDE.CommandBaseWPF
{
    public ReportTreeCommandBase() : base()
    {
        // All derived commands inherit this category unless they set their own.
        Category = "MetaTree";
    }

    /// <summary>
    /// These three references are not set here; only ReportExportCommandBase assigns
    /// ExportSettingBrowser itself, from ContextControl.
    /// </summary>
    public ReportMiningTreeWPF ReportTree { get; set; }
    public ReportMiningBrowserWPF ReportMiningBrowser { get; set; }
    public ReportExportSettingBrowserWPF ExportSettingBrowser { get; set; }

    public string MetaName
    {
        // ReportTree is dereferenced without a null check, so reading this before the tree is
        // assigned throws.
        get { return ReportTree.MetaName; }
    }

    public IMetaObject SelectedMeta
    {
        get
        {
            // Only ObjectNode carries a meta object; field nodes and any other node type give null
            // here.
            if (ReportTree.SelectedNode is ObjectNode node)
            {
                return node.Meta;
            }

            return null;
        }
    }

    public bool IsObjectSelected
    {
        get
        {
            // A missing tree or no selection both read as "no object selected", so Enabled getters
            // built on this stay false instead of throwing.
            var node = ReportTree?.SelectedNode;
            return node is ObjectNode;
        }
    }
	
	/// <summary>
	/// Does not look at the tree: it is true when the report's current layout is its top-level
	/// ReportLayout, and false when the browser has no report; a null ReportMiningBrowser throws.
	/// </summary>
	public bool IsRecordNodeSelected
	{
		get
        {
            var report = ReportMiningBrowser.Report;
			return report != null && report.CurrentLayout == report.ReportLayout;
		}
	}

    protected TreeViewNodeViewModel SelectedNode
    {
        get
        {
            var selectedNode = ReportTree?.SelectedNode;
            return selectedNode;
        }
    }
	
	/// <summary>
	/// The popup menu entry follows Enabled, so a subclass that overrides Enabled gets a matching
	/// popup state for free.
	/// </summary>
	public override bool PopupEnabled => Enabled;
}

/// <summary>
/// Replaces the report's whole layout with one built from a COBOL copybook chosen by the user.
/// </summary>
public class ReportTreeCommandImportCOBOLCopybook : ReportTreeCommandBase
{
	public ReportTreeCommandImportCOBOLCopybook() : base()
	{
		Descriptor = Localizable.Commands.ReportTreeCommandImportCOBOLCopybook;
		var image = IconManager.GetImage(Localizable.Images.CobolFilePage, ImageMode.Bitmap24);
		ToolbarImage = MenuImage = image;
	}

	public override bool Enabled
	{
        get { return IsObjectSelected; }
	}

	/// <summary>
	/// Reads the copybook into a CobolLayout, converts its meta object into a report-mining layout,
	/// hangs that under a new "Data" root and installs it on the open report.
	/// </summary>
	protected override void Perform()
	{
		try
		{
			if (SelectedNode != null)
            {
				var filePath = GetFileToRead(Localizable.Strings.CobolCopybook, FileType.Cobol, Localizable.Strings.CobolCopybook1);
                // A cancelled file dialog, giving null or empty, returns before anything on the
                // report is touched.
                if (filePath == null || string.IsNullOrEmpty(filePath))
                {
                    return;
                }
				CobolLayout layout = new CobolLayout();
                layout.ReaderOptions.CopybookFilePathResolved.UncPath = filePath;
                IFileContext context = null;
                // The meta object is built with a null file context, so the copybook is read only
                // through the path set on the reader options above.
                layout.BuildMetaObject(context);
                LayoutConverter convert = new LayoutConverter();
                // The new root is a Data region whose only referenced child is the converted
                // layout; whatever layout the report had before is replaced, not merged.
                ReportLayout reportLayout = new ReportLayout() { Name = "Data", RegionType = RegionType.Data };
                ReportLayout layoutData = convert.CreateReportMiningLayout(layout.Meta);
                reportLayout.Referenced.Add(layoutData);
                this.ReportMiningBrowser.Report.ReportLayout = reportLayout;
                // Assigning the same Report object back runs the property setter again, so
                // whatever the setter does to bind the view is redone with the new layout before
                // Refresh.
                this.ReportMiningBrowser.Report = this.ReportMiningBrowser.Report;
                ReportMiningBrowser.Refresh();
            }
        }
		catch (Exception ex)
		{
            // Any failure in reading, parsing or converting is shown as an error dialog; if it
            // happens after the assignment above, the report keeps the new layout.
            InfoBoxWPF.ShowError(ex);
		}
    }
}

#region Report Tree ToolBar Commands

public class ReportTreeCommandAddDataRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddDataRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddDataRegion;
        var image = IconManager.GetImage(Localizable.Images.RmDataRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get { return IsObjectSelected; }
    }

    protected override void Perform() 
    {
        // Enabled already requires an object node, so this guard matters only if Perform is
        // reached another way.
        if (SelectedNode != null)
        {
            ReportMiningBrowser.AddDataRegionSingle(SelectedNode);
        }
    }
}

public class ReportTreeCommandAddAutoLayoutRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddAutoLayoutRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddAutoLayoutRegion;
        var image = IconManager.GetImage(Localizable.Images.AutoLayoutGenerator, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get 
        {
            // Requires an object node and a report that is not currently running OCR on a PDF;
            // otherwise the command is off.
            if (IsObjectSelected && !ReportMiningBrowser.Report.Options.PdfOptions.ConvertingOCR)
            {
                var viewer = ReportMiningBrowser.CurrentDocumentWindow.udLayoutViewer as ReportLayoutViewerWPF;
                // The active layout viewer must be a ReportLayoutViewerWPF with text loaded and
                // its current layout named "Record"; for example a current layout named "Data"
                // disables the command.
                return viewer != null && viewer.ReportViewer.EditorHasText && viewer.Report.CurrentLayout?.Name == "Record";
            }
            return false;
        }
    }

    /// <summary>
    /// Runs AI layout generation, stopping early with a message when the user is not logged in or
    /// the report has no sample file path.
    /// </summary>
    protected override void Perform()
    {
        if (!JaldaLinContext.IsUserLoggedIn)
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.PleaseLoginToPerformAiTask.Text);
            return;
        }

        if (string.IsNullOrEmpty(ReportMiningBrowser.Report.SampleFilePath.UncPath))
        {
            InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
            return;
        }
        
        var documentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF;
        // Short-circuit order: an empty layout skips the prompt and generates at once; a non-empty
        // layout generates only when the user answers Yes to deleting existing regions.
        if(documentWindow.TextReport.ReportLayout.IsEmpty() || InfoBoxWPF.ShowYesNo(Localizable.Strings.AutoLayoutExistingRegionDeletionMessage) == System.Windows.MessageBoxResult.Yes)
        {
            documentWindow.AutoGenerateLayoutWithAI();
        }
    }
}

public class ReportTreeCommandAddContainerRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddContainerRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddContainerRegion;
        var image = IconManager.GetImage(Localizable.Images.RmDataRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get { return IsObjectSelected; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.AddContainerRegion(SelectedNode);
    }
}

public class ReportTreeCommandAddHeaderRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddHeaderRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddHeaderRegion;
        var image = IconManager.GetImage(Localizable.Images.RmDataRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Comparing the nullable result with false means a missing browser or report disables the
        // command; it is on only when a report exists and has no header yet.
        get { return IsObjectSelected && ReportMiningBrowser?.Report?.HasHeader == false; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.AddHeaderRegion(SelectedNode);
    }
}

public class ReportTreeCommandAddFooterRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddFooterRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddFooterRegion;
        var image = IconManager.GetImage(Localizable.Images.RmDataRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Same rule as the header command: on only when a report exists and has no footer yet.
        get { return IsObjectSelected && ReportMiningBrowser?.Report?.HasFooter == false; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.AddFooterRegion(SelectedNode);
    }
}

public class ReportTreeCommandAddReferenced : ReportTreeCommandBase
{
    public ReportTreeCommandAddReferenced() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddReferenced;
        var image = IconManager.GetImage(Localizable.Images.RmDataRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get 
        {
            // Every clause must hold: an object node is selected, the document is known and not in
            // edit mode, the selection is neither the header nor the footer layout, a selected
            // record layout is allowed only while the report has no data layout, and the selection
            // is a ReportLayout that is not an append region.
            return IsObjectSelected && ReportMiningBrowser?.CurrentDocumentWindow?.IsEditModeEnabled() == false
                && SelectedMeta != ReportMiningBrowser?.Report?.HeaderLayout
                && SelectedMeta != ReportMiningBrowser?.Report?.FooterLayout
                && (!IsRecordNodeSelected || ReportMiningBrowser?.Report?.HasDataLayout == false)
                && SelectedMeta is ReportLayout {IsAppendRegion: false};
        }
    }

    protected override void Perform()
    {
        // Adds a single data region, the same browser call as ReportTreeCommandAddDataRegion, only
        // under the stricter Enabled rule above.
        ReportMiningBrowser.AddDataRegionSingle(SelectedNode);
    }
}

public class ReportTreeCommandAddChild : ReportTreeCommandBase
{
    public ReportTreeCommandAddChild() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddChild;
        var image = IconManager.GetImage(Localizable.Images.RmCollectionRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get
        {
            // Unlike the referenced command, the record layout must not be current at all; header,
            // footer and append regions are excluded the same way.
            return IsObjectSelected && !IsRecordNodeSelected
                && SelectedMeta != ReportMiningBrowser?.Report?.HeaderLayout
                && SelectedMeta != ReportMiningBrowser?.Report?.FooterLayout
                && SelectedMeta is ReportLayout { IsAppendRegion: false };
        }
    }
    
    protected override void Perform()
    {
        // Adds regions through the multiple-region call of the browser, where the referenced
        // command adds a single one.
        ReportMiningBrowser.AddDataRegionMultiple(SelectedNode);
    }
}

public class ReportTreeCommandAddCalculatedField : ReportTreeCommandBase
{
    public ReportTreeCommandAddCalculatedField() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddCalculatedField;
        var image = IconManager.GetImage(Localizable.Images.Expression16, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Calculated fields can be added to any object node except while the record layout is
        // current.
        get { return IsObjectSelected && !IsRecordNodeSelected; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.AddCalculatedField(SelectedNode);
    }
}

public class ReportTreeCommandAddAppendRegion : ReportTreeCommandBase
{
    public ReportTreeCommandAddAppendRegion() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddAppendRegion;
        var image = IconManager.GetImage(Localizable.Images.RmAppendRegion, ImageMode.Bitmap24);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // The exact opposite of the calculated-field rule: append regions are offered only while
        // the record layout is current.
        get { return IsObjectSelected && IsRecordNodeSelected; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.AddAppendRegion(SelectedNode);
    }
}

public class ReportTreeCommandEditField : ReportTreeCommandBase
{
    public ReportTreeCommandEditField() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandEditField;
        var image = IconManager.GetImage(Localizable.Images.Properties16);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Enabled for any selected node that is not an object node, so only for field-type nodes.
        get { return SelectedNode != null && !IsObjectSelected; }
    }
    public override bool Visible
    {
        // Shown only when the browser's current field is calculated; a missing tree, browser,
        // report or field hides it.
        get { return !IsObjectSelected && ReportTree?.ReportMiningBrowser?.Report?.CurrentField?.IsCalculated == true; }
    }

    protected override void Perform()
    {
        // Reads the selected node straight from the tree, which is the same value SelectedNode
        // returns.
        ReportMiningBrowser.EditField(ReportTree.SelectedNode);
    }
}

public class ReportTreeCommandDeleteMeta : ReportTreeCommandBase
{
    public ReportTreeCommandDeleteMeta() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandDeleteMeta;
        var image = IconManager.GetImage(Localizable.Images.Remove);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Visible for every object node but enabled only while the record layout is not current.
        get { return IsObjectSelected && !IsRecordNodeSelected; }
    }
    public override bool Visible
    {
        get { return IsObjectSelected; }
    }

    protected override void Perform()
    {
        // The deletion removes the region and its descendants, so it runs only after the user
        // confirms.
        if (IsConfirmed(Form, Localizable.Messages.ThisWillDeleteTheSelectedRegionAndAllItsDescendents_DoYouWantToContinue.Text))
        {
            ReportMiningBrowser.DeleteRegion(SelectedNode);
        }
    }
}

public class ReportTreeCommandDeleteField : ReportTreeCommandBase
{
    public ReportTreeCommandDeleteField() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandDeleteField;
        var image = IconManager.GetImage(Localizable.Images.Remove);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        // Field deletion mirrors field editing: enabled for a selected non-object node and runs
        // without a confirmation prompt.
        get { return SelectedNode != null && !IsObjectSelected; }
    }
    public override bool Visible
    {
        get { return !IsObjectSelected; }
    }

    protected override void Perform()
    {
        ReportMiningBrowser.DeleteField(SelectedNode);
    }
}

public class ReportTreeCommandPromoteMeta : ReportTreeCommandBase
{
	public ReportTreeCommandPromoteMeta() : base()
	{
		Descriptor = Localizable.Commands.ReportTreeCommandPromoteMeta;
	}

	public override bool Enabled
	{
        get 
        { 
            // Needs a grandparent: with root, then A under it, then B under A, B can be promoted
            // but A cannot, since A's parent has no parent.
            if (IsObjectSelected)
            {
                var parent = SelectedMeta.Parent;
                return parent != null && parent.Parent != null; 
            }
            return false;
        }
	}
}

public class ReportTreeCommandDemoteMeta : ReportTreeCommandBase
{
    public ReportTreeCommandDemoteMeta() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandDemoteMeta;
    }

    public override bool Enabled
    {
        // Needs only a parent, so every object node below the root qualifies.
        get { return IsObjectSelected && SelectedMeta.Parent != null; }
    }

    protected override void Perform()
    {
    }
}

/// <summary>
/// Sets only the descriptor; Enabled and Perform are whatever the base classes provide.
/// </summary>
public class ReportTreeCommandMoveUpMeta : ReportTreeCommandBase
{
	public ReportTreeCommandMoveUpMeta() : base()
	{
		Descriptor = Localizable.Commands.ReportTreeCommandMoveUpMeta;
	}
}

public class ReportTreeCommandMoveDownMeta : ReportTreeCommandBase
{
	public ReportTreeCommandMoveDownMeta() : base()
	{
		Descriptor = Localizable.Commands.ReportTreeCommandMoveDownMeta;
	}
}

public class ReportTreeCommandAddExportSetting : ReportTreeCommandBase
{
    public ReportTreeCommandAddExportSetting() : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddExportSetting;
        var image = IconManager.GetImage(Localizable.Images.RmExportSetting16);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get
        {
            // Export settings can be created only on Data or PageHeader regions of a loaded
            // report.
            return ReportMiningBrowser?.Report != null &&
                   IsObjectSelected &&
                   SelectedMeta is ReportLayout { RegionType: RegionType.Data or RegionType.PageHeader };
        }
    }

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        try
        {
            // Perform checks the selection again and shows a validation message rather than
            // passing a non-object node to the browser.
            if (!IsObjectSelected)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseSelectANodeFromTheLayoutToCreateExportSettings.Text);
                return;
            }

            // false creates the export setting without exporting; the three commands below pass
            // true together with their output type.
            ReportMiningBrowser.AddExportsetting(SelectedNode, false, UdExportOutputType.Excel);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
#endregion

#region Report Export Settings Commands

public class ReportTreeCommandAddExportSettingAndExportToExcel : ReportTreeCommandBase
{
    public ReportTreeCommandAddExportSettingAndExportToExcel()
        : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddExportSettingAndExportToExcel;
        var image = IconManager.GetImage(Localizable.Images.RmExportToExcel16);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get
        {
            return ReportMiningBrowser?.Report != null
                && IsObjectSelected;
        }
    }
    /// <summary>
    /// The popup entry depends only on the selection, so it can be enabled while the toolbar button
    /// is off because no report is loaded.
    /// </summary>
    public override bool PopupEnabled => IsObjectSelected;

    protected override void Perform()
    {
        try
        {
            if (!IsObjectSelected)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseSelectANodeFromTheLayoutToCreateExportSettings.Text);
                return;
            }
            // true creates the setting and also exports at once, here to Excel.
            ReportMiningBrowser.AddExportsetting(SelectedNode, true, UdExportOutputType.Excel);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

public class ReportTreeCommandAddExportSettingAndExportToCSV : ReportTreeCommandBase
{
    public ReportTreeCommandAddExportSettingAndExportToCSV()
        : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddExportSettingAndExportToCSV;
        var image = IconManager.GetImage(Localizable.Images.RmExportToCSV16);
        ToolbarImage = MenuImage = image;
    } public override bool Enabled
    {
        get
        {
            return ReportMiningBrowser?.Report != null
                && IsObjectSelected;
        }
    }

    public override bool PopupEnabled => IsObjectSelected;

    protected override void Perform()
    {
        try
        {
            if (!IsObjectSelected)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseSelectANodeFromTheLayoutToCreateExportSettings.Text);
                return;
            }
            // Same flow as the Excel command, with delimited text as the output type.
            ReportMiningBrowser.AddExportsetting(SelectedNode, true, UdExportOutputType.Delimited);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

public class ReportTreeCommandAddExportSettingAndExportToDbTable : ReportTreeCommandBase
{
    public ReportTreeCommandAddExportSettingAndExportToDbTable()
        : base()
    {
        Descriptor = Localizable.Commands.ReportTreeCommandAddExportSettingAndExportToDbTable;
        var image = IconManager.GetImage(Localizable.Images.RmExportToTable16);
        ToolbarImage = MenuImage = image;
    }
    public override bool Enabled
    {
        get
        {
            return ReportMiningBrowser?.Report != null
                && IsObjectSelected;
        }
    }

    public override bool PopupEnabled => IsObjectSelected;

    protected override void Perform()
    {
        try
        {
            if (!IsObjectSelected)
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.PleaseSelectANodeFromTheLayoutToCreateExportSettings.Text);
                return;
            }
            // Same flow again, writing to a database table.
            ReportMiningBrowser.AddExportsetting(SelectedNode, true, UdExportOutputType.Database);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
#endregion

#region Report Export Setting Commands
/// <summary>
/// Base for commands that act on an entry of the export-setting browser rather than on a tree node.
/// </summary>
public abstract class ReportExportCommandBase : ReportTreeCommandBase
{
    /// <summary>
    /// A missing browser gives a null setting, which keeps every derived command disabled.
    /// </summary>
    protected FlowDocumentItemAction SelectedExportSetting => ExportSettingBrowser?.SelectedSetting;

    public ReportExportCommandBase() : base()
    {
        // The context control is cast directly, so any control other than
        // ReportExportSettingBrowserWPF throws here; a null context leaves the browser unset.
        if (ContextControl != null)
            ExportSettingBrowser = (ReportExportSettingBrowserWPF)ContextControl;
    }

    public override bool PopupEnabled => Enabled;
}

public class TextReportCommandRemoveExportSetting : ReportExportCommandBase
{
    public TextReportCommandRemoveExportSetting() : base()
    {
        Descriptor = Localizable.Commands.TextReportCommandRemoveExportSetting;
        var image = IconManager.GetImage(Localizable.Images.RmRemoveExportSetting);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get { return SelectedExportSetting != null; }
    }

    protected override void Perform()
    {
        try
        {
            // Removes the selected setting without asking for confirmation; errors go to an error
            // dialog.
            ReportMiningBrowser.RemoveExportSetting(SelectedExportSetting);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

public class TextReportCommandEditExportSetting : ReportExportCommandBase
{
    public TextReportCommandEditExportSetting() : base()
    {
        Descriptor = Localizable.Commands.TextReportCommandEditExportSetting;
        var image = IconManager.GetImage(Localizable.Images.RmEdit16);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get { return SelectedExportSetting != null; }
    }

    protected override void Perform()
    {
        try
        {
            ReportMiningBrowser.EditExportsetting(SelectedExportSetting);
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}

public class TextReportCommandOpenDataflow : ReportExportCommandBase
{
    public TextReportCommandOpenDataflow() : base()
    {
        Descriptor = Localizable.Commands.TextReportCommandOpenDataflow;
        var image = IconManager.GetImage(Localizable.Images.RmDataflow16, ImageMode.Bitmap32);
        ToolbarImage = MenuImage = image;
    }

    public override bool Enabled
    {
        get { return SelectedExportSetting != null; }
    }

    /// <summary>
    /// Builds a dataflow document from the selected export setting and opens it in a new dataflow
    /// window with its diagram laid out.
    /// </summary>
    protected override void Perform()
    {
        try
        {
            // Comparing with false means unknown server or cluster settings skip this message;
            // neither message returns, so the dataflow is still built and opened afterwards.
            if (JaldaLinContext.Client?.Servers?.Current?.ClusterSettings?.ClientAndServersShareTheSameFileSystem == false)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.AddDataflowToAProjectInorderToRunDataflow.Text);
            }
            else if (IsCloudPathOnly(ReportMiningBrowser.Report.SampleFilePath.Path))
            {
                InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.AddDataflowToAProjectInorderToAccessCloudFilesRmd.Text,
                    ReportMiningBrowser.Report.Name.GetFileName()));
            }
            // ExportMode false together with the current document's file path asks the report for
            // an export document rather than running an export.
            var doc = ReportMiningBrowser?.Report?.BuildExportDocument(new ExportConfiguration { Action = SelectedExportSetting, FilePath = ReportMiningBrowser.CurrentDocumentWindow.FilePath, ExportMode = false });

            // The new window is requested by type name and cast directly, so a window of another
            // type would throw and end up in the error dialog.
            var dataflowDocumentWindow = (DocumentWindowDataflowWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowDataflowWpf", doc);
            dataflowDocumentWindow.DiagramView.AutoLayout();
        }
        catch (Exception ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }

    /// <summary>
    /// True only for a cloud path that is not a deployed cloud path and whose connection the
    /// current server lacks; no current server at all also counts as true, and non-cloud or
    /// deployed paths give false.
    /// </summary>
    static bool IsCloudPathOnly(string filePath)
    {
        if (!CloudPath.IsCloudPath(filePath) || CloudPath.IsDeployedCloudPath(filePath))
        {
            return false;
        }

        var server = JaldaLinContext.Client.Servers?.Current;
        if (server == null)
        {
            return true;
        }

        var context = new CloudResourceContext(server);
        var connectionExistsOnServer = CloudPath.ConnectionExists(filePath, context);
        return !connectionExistsOnServer;
    }
}

#endregion
