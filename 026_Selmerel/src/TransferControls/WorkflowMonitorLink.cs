using System.Drawing;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This link connects elements representing started tasks.
    /// It is transparent by default and won't react on selection. 
    /// When the progress in both the source and target objects are 100%, the line turns solid.
    /// </summary>
    internal class WorkflowMonitorLink : WorkflowLink
    {
        /// <summary>
        /// This is alpha out of 255, so an unfinished link draws at about a fifth of full opacity.
        /// For example, green becomes ARGB(50, 0, 128, 0).
        /// </summary>
        private const int _TransparencyLevel = 50;

        private bool _Completed;

        /// <summary>
        /// This color will be the color of the line when the link gets solid.
        /// </summary>
        private Color _OriginalColor = Color.Empty;

        public WorkflowMonitorLink()
        {
            // Monitor links cannot be selected, relinked, deleted, copied or moved.
            Selectable = false;
            Relinkable = false;
        }

        public WorkflowMonitorLink(FlowDocumentItemLink connector) : base(connector)
        {
            Selectable = false;
            Relinkable = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the progress of the start 
        /// and the end points of the link is finished and the link is solid.
        /// </summary>
        public bool Completed
        {
            get { return _Completed; }
            set
            {
                _Completed = value;
                SetColor(_OriginalColor);
            }
        }

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Changes the color of the link to the transparent color, based on the <see cref="Completed" /> property value.
        /// </summary>
        protected override void SetColor(Color color)
        {
            // Only the first colour passed in is kept. Setting Completed always reapplies that
            // colour, so any later colour lasts only until Completed is next set.
            if (_OriginalColor == Color.Empty)
            {
                _OriginalColor = color;
            }

            if (Completed)
            {
                base.SetColor(color);
            }
            else
            {
                base.SetColor(Color.FromArgb(_TransparencyLevel, color));
            }
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanMove()
        {
            return false;
        }
    }
}
