/*
 * Wraps a flow node for job monitoring in a vertical group made of a status image, the real node
 * and a status text. Most IFlowNode members pass straight to the wrapped node, but GoObject
 * returns the wrapper itself and ContainerBounds uses the wrapper's bounds. Refresh with task info
 * rebuilds the text, refreshes the wrapped node and switches the status image only when the job
 * status changes. Refresh with action info shows processed and error counts. LayoutChildren pins
 * the image and the text relative to the real node, and Clean stops the image animation.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    class FlowMonitoringNode : GoListGroup, IFlowNode
    {
        /// <summary>
        /// The wrapped node supplies id, item, ports and links; it is set once, in the constructor.
        /// </summary>
        private readonly BaseFlowNode _RealNode;

        /// <summary>
        /// The status last shown. Refresh compares against it, so the image is reset only when the
        /// status changes.
        /// </summary>
        private JobStatus _CurrentStatus;

        private GoText _MonitoringText;

        private WorkflowImage _ProgressImage;

        public FlowMonitoringNode(BaseFlowNode realNode)
        {
            _RealNode = realNode;
            Init();
        }

        public JobStatus CurrentStatus
        {
            get { return _CurrentStatus; }
            set
            {
                // Setting the status always redraws the image, even when the value is unchanged.
                _CurrentStatus = value;
                SetShapeStatus();
            }
        }


        #region Implementing using _REalNode

        public long Id
        {
            get { return _RealNode.Id; }
            set { _RealNode.Id = value; }
        }

        
        public void Dispose()
        {
        }

        public void Rename(GoView view)
        {
        }

        public RectangleF ContainerBounds
        {
            get { return Bounds; }
            // Only the location of the new rectangle is applied; its width and height are ignored.
            set { Location = value.Location; }
        }

        public FlowDocumentItemAction Item
        {
            get { return _RealNode.Item; }
            set { _RealNode.Item = value; }
        }

        public IFlowActionTemplate TaskTemplate
        {
            get { return _RealNode.TaskTemplate; }
            set { _RealNode.TaskTemplate = value; }
        }

        public void Refresh()
        {
            _RealNode.Refresh();
        }

        public IGoPort GetOutGoingPort(FlowDocumentLinkType type)
        {
            return _RealNode.GetOutGoingPort(type);
        }

        public IGoPort GetIncomingPort()
        {
            return _RealNode.GetIncomingPort();
        }

        public GoTreeNode GetTreeNode(string path, bool isSource)
        {
            return _RealNode.GetTreeNode(path , isSource);
        }

        public IEnumerable<IGoLink> DestinationLinks
        {
            get { return _RealNode.DestinationLinks; }
        }

        public IEnumerable<IGoNode> Destinations
        {
            get { return _RealNode.Destinations; }
        }

        public IEnumerable<IGoLink> Links
        {
            get { return _RealNode.Links; }
        }

        public IEnumerable<IGoNode> Nodes
        {
            get { return _RealNode.Nodes; }
        }

        public IEnumerable<IGoPort> Ports
        {
            get { return _RealNode.Ports; }
        }

        public IEnumerable<IGoLink> SourceLinks
        {
            get { return _RealNode.SourceLinks; }
        }

        public IEnumerable<IGoNode> Sources
        {
            get { return _RealNode.Sources; }
        }

        public GoObject GoObject
        {
            get { return this; }
            set { }
        }

        public int UserFlags
        {
            get { return _RealNode.UserFlags; }
            set { _RealNode.UserFlags = value;}
        }

        public object UserObject
        { 
            get { return _RealNode.UserObject; }
            set { _RealNode.UserObject = value; }
        }

        #endregion

        private void Init()
        {
            // The real node is collapsed with expanding turned off, so LayoutChildren normally
            // measures it by its HeaderHeight.
            _RealNode.AllowExpand = false;
            _RealNode.Collapse();

            Orientation = Orientation.Vertical;


            // Both extra children are created before the first Add, so any layout pass that runs
            // during the Adds finds them set.
            _MonitoringText = new GoText();
            _MonitoringText.Selectable = false;

            _ProgressImage = new WorkflowImage();
            _ProgressImage.Selectable = false;


            // Children are added as image, then real node, then text; LayoutChildren then
            // repositions the image and the text relative to the real node.
            Add(_ProgressImage);
            Add(_RealNode);
            Add(_MonitoringText);


        }

        public void Refresh(TaskMonitoringInfo monitoringInfo)
        {
            // The text is the status description on its own line, followed by NormalProgress, then
            // the P0Complete string with PercentCompleted, but only when the info can provide a
            // percentage.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(EnumProcessor.GetDescription(typeof (JobStatus), monitoringInfo.Status));

            builder.Append(monitoringInfo.NormalProgress);

            if (monitoringInfo.CanProvidePercentage)
            {
                builder.AppendFormat(Localizable.Strings.P0Complete, monitoringInfo.PercentCompleted);
            }

            _MonitoringText.Text = builder.ToString();
           
            _RealNode.Refresh(monitoringInfo);

            // Comparing first means a run of updates with the same status, such as several Running
            // ones, sets the image only once.
            if (monitoringInfo.Status != CurrentStatus)
            {
                CurrentStatus = monitoringInfo.Status;
            }
        }

        public void Refresh(ActionMonitoringInfo actionInfo)
        {
            StringBuilder builder = new StringBuilder();

            // This replaces the whole text with the processed and error counts; the status image
            // is left as it was.
            builder.AppendFormat(Localizable.Strings.ProcessedP0ErrorsP1, actionInfo.ProcessedCount, actionInfo.ErrorCount);

            _MonitoringText.Text = builder.ToString();

        }

        private void SetShapeStatus()
        {
            switch (CurrentStatus)
            {
                case JobStatus.Running:
                    // Only the Running status animates its image.
                    SetStatusImage(Localizable.Images.progress, true);
                    break;

                case JobStatus.Completed:
                    SetStatusImage(Localizable.Images.Check16, false);
                    break;

                case JobStatus.TerminatedDueToError:
                    SetStatusImage(Localizable.Images.Execute16, false);
                    break;

                // Any other status passes an empty name, which hides the image.
                default:
                    SetStatusImage("", false);
                    break;
            }
        }

        protected virtual void SetStatusImage(string imageName, bool animate)
        {
            // Null, empty or whitespace names only hide the image and keep the old Image object; a
            // later status sets a new one before showing it.
            if (string.IsNullOrWhiteSpace(imageName))
            {
                _ProgressImage.Visible = false;
            }
            else
            {
                _ProgressImage.Image = IconManager.GetImage(imageName);
                _ProgressImage.AllowAnimation = animate;
                _ProgressImage.Visible = true;
                _ProgressImage.InvalidateViews();

            }
        }

        public IGoPort[] GetOutGoingPorts()
        {
            return _RealNode.GetOutGoingPorts();
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);

            // Layout stops after the base pass while the group is initializing or before the real
            // node is set.
            if (Initializing)
            {
                return;
            }

            if (_RealNode == null)
            {
                return;
            }

            float RealNodeHeight;
            // A fixed 30 units of space is kept between the real node and the text.
            float statusHeight = 30; //for status

            if (_RealNode.IsExpanded)
            {
                RealNodeHeight = _RealNode.Height;
            }
            else
            {
                RealNodeHeight = _RealNode.HeaderHeight;
            }

            // The image's bottom-left corner goes to the real node's top-left corner, moved 20
            // units down.
            _ProgressImage.SetSpotLocation(GoObject.BottomLeft, _RealNode, GoObject.TopLeft, 0, 20);

            // Example: with the node collapsed and HeaderHeight 20, the text's top centre lands 20
            // + 30 = 50 units below the real node's top centre; an expanded node uses its full
            // Height instead.
            _MonitoringText.SetSpotLocation(GoObject.MiddleTop, _RealNode, GoObject.MiddleTop, 0, RealNodeHeight + statusHeight);
        }

        internal void Clean()
        {
            // Stops the status image's animation, which the Running status otherwise leaves on.
            _ProgressImage.StopAnimating();
        }
    }
}
