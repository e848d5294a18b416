/*
 * Contract for a viewer that edits the layout of a UdDocument report held together with a file
 * path. It adds, creates, edits, moves, renames and deletes regions and fields, auto-creates
 * fields and field names for a layout, sets report options and exposes a pattern control. Callers
 * choose region variants through collection, container and parent flags.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.TextReport.AutoLayout;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Extends IUndoRedoCommandObserver, so every implementer must also meet that contract.
    /// </summary>
    public interface IUdLayoutViewer : IUndoRedoCommandObserver
    {
        UdDocument Report { get; set; }
        string FilePath { get; set; }

        IPatternControl PatternControl { get; }

        void AddDataRegion(bool isCollection, bool isContainer = false);



        /// <summary>
        /// Unlike AddDataRegion, this returns the ReportLayout it builds. All four flags default to
        /// false, so a call with only isCollection asks for a table region that is not a container
        /// and not a parent.
        /// </summary>
        ReportLayout AddTableRegion(bool isCollection, bool isContainer = false,
            bool isParent = false, bool usedInternally = false);

        void AddHeaderRegion();

        void AddFooterRegion();

        void AddAppendRegion();

        ReportLayout CreateRegion(RegionType regionType);

        void EditRegion(ReportLayout region);

        void ChangeRegionKeyProperties(KeyRegionProperties properties, string path);

        void MoveRegion(ObjectPath source, ObjectPath destination);

        void DeleteRegion();

        void AutoCreateFields(ReportLayout reportMiningLayout);

        void AutoDetermineFieldNames(ReportLayout layout);



        void AddField();

        void AddAGLField(ReportLine[] lines);

        void AddAddressField();

        void AddNameField();

        void AddTwoNamesField();



        void AddCalculatedField(ReportLayout layout);

        /// <summary>
        /// CreateField and CreateRegion return the new object, while the Add methods return
        /// nothing.
        /// </summary>
        ReportLayoutField CreateField();

        void EditField(ReportLayoutField field);

        void DeleteField();

        void EditReportOptions();

        void RenameItem(ObjectPath item,string newLabel);


        void RefreshViewer();
        void AddContainerRegion(bool isCollection);

        void SetPatternText(AGLRegionInfo regionObj);

    }
}
