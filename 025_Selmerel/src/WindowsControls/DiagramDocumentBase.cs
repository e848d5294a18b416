namespace Selmerel.WindowsControls
{
    using System;
    using System.Drawing;
    using Northwoods.Go;
    using System.Windows.Forms;

    /// <summary>
    /// Base Diagram Document
    /// </summary>
    [Serializable]
    public class DiagramDocumentBase : GoDocument
    {
        /// <summary>
        /// Drives incremental panning. Its ticks run on the UI thread, so each step can touch
        /// DefaultView directly.
        /// </summary>
        [NonSerialized]
        private Timer _PanTimer = new Timer();
        private const float diagramMovementIncrement = 50f;
        private const int diagramMovementInterval = 1;

        /// <summary>
        /// Private field to store desired point
        /// </summary>
        private PointF _DesiredPoint;

        /// <summary>
        /// Private field to store going right
        /// </summary>
        private bool _GoingRight;

        /// <summary>
        /// Private field to store intercept
        /// </summary>
        private float _Intercept;

        /// <summary>
        /// Private field to store original point
        /// </summary>
        private PointF _OriginalPoint;

        /// <summary>
        /// Private field to store slope
        /// </summary>
        private float _Slope;

        /// <summary>
        /// a <see cref="GoView"/> to define default view of Diagram Designer.
        /// </summary>
        /// <value>
        /// The default view of the Diagram Designer.
        /// </value>
        public GoView DefaultView { get; set; }

        /// <summary>
        /// Gets or sets orthogonal links default.
        /// </summary>
        public virtual bool OrthogonallinksDefault { get; set; }

        /// <summary>
        /// Gets or sets show messages default.
        /// </summary>
        public virtual bool ShowMessagesDefault { get; set; }

        /// <summary>
        /// Gets or sets pasting.
        /// </summary>
        public bool Pasting { get; set; }

        /// <summary>
        /// Gets or sets incremental panning.
        /// </summary>
        public bool IncrementalPanning { get; set; }

        /// <summary>
        /// Centers the diagram.
        /// </summary>
        /// <param name="node">The node.</param>
        public virtual void CenterDiagram(GoNode node)
        {
            if (node == null)
            {
                return;
            }

            if (IncrementalPanning)
            {
                this._OriginalPoint = DefaultView.DocExtentCenter;
                this._DesiredPoint = node.Location;

                // Line through the current centre and the target, e.g. from (0,0) to (100,50):
                // slope 0.5, intercept 0.
                this._Slope = (_OriginalPoint.Y - _DesiredPoint.Y) / (_OriginalPoint.X - _DesiredPoint.X);
                this._Intercept = _OriginalPoint.Y - _Slope * _OriginalPoint.X;

                // Direction sets both the sign of each X step and which side of the target ends
                // the glide.
                this._GoingRight = _DesiredPoint.X > _OriginalPoint.X;

                // The timer is not serialized, so a deserialized document creates it here.
                if (this._PanTimer == null)
                {
                    this._PanTimer = new Timer();
                }

                // Detach before attaching so repeated calls leave exactly one handler on the
                // timer.
                this._PanTimer.Tick -= this._PanTimer_Tick;
                this._PanTimer.Tick += this._PanTimer_Tick;
                // A 1 ms interval asks for ticks as fast as the Windows Forms timer allows.
                this._PanTimer.Interval = diagramMovementInterval;
                this._PanTimer.Start();
            }
            else
            {
                DefaultView.DocExtentCenter = node.Center;
            }
        }

        /// <summary>
        /// Handles the Tick event of the pan timer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An EventArgs that contains the event data.</param>
        private void _PanTimer_Tick(object sender, EventArgs e)
        {
            Pan();

            // The check compares X only. A 50-unit step can overshoot the target, so reaching or
            // passing it ends the glide.
            if (_GoingRight && DefaultView.DocExtentCenter.X >= _DesiredPoint.X
                ||
                !_GoingRight && DefaultView.DocExtentCenter.X <= _DesiredPoint.X)
            {
                this._PanTimer.Tick -= this._PanTimer_Tick;
                this._PanTimer.Stop();
                // Snap onto the exact target to remove any overshoot from the last step.
                DefaultView.DocExtentCenter = _DesiredPoint;
            }
        }

        /// <summary>
        /// Moves diagram in the direction of the node to be centered.
        /// </summary>
        private void Pan()
        {
            var newX = DefaultView.DocExtentCenter.X;
            var newY = 0f;

            if (_GoingRight)
            {
                // Each tick moves a fixed 50 document units along X, and Y is then taken from the
                // line.
                newX += diagramMovementIncrement;
            }
            else
            {
                newX -= diagramMovementIncrement;
            }

            // Keeps the centre on the straight path, e.g. slope 0.5, intercept 0, newX 50 gives
            // newY 25.
            newY = _Slope * newX + _Intercept;

            DefaultView.DocExtentCenter = new PointF(newX, newY);
        }
    }
}
