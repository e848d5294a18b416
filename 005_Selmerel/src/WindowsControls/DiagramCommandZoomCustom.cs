/*
 * Keeps a zoom combo box and the selected view's scale in step in both directions. Each read of
 * Enabled copies the view's DocScale into ZoomAmount and shows it in the combo as a whole
 * percentage. An edit in the combo is handled in one of four ways: it is reset, it is sent to a
 * fit or step zoom, or it is parsed as a percentage and applied through Perform. A flag stops the
 * handler from acting on the percent sign that the code appends itself.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandZoomCustom : DiagramCommandZoomBase
    {
        /// <summary>
        /// Scale factor where 1 means 100%. It is written from the view in Enabled and from parsed
        /// combo text in the change handler.
        /// </summary>
        public float ZoomAmount = 1F;
        public DiagramCommandZoomCustom()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandZoomCustom;
            ComboBox = new ZoomComboBoxCommand(this);
            ComboBox.ControlValueChanged += _ComboBox_ControlValueChanged;
        }

        public ZoomComboBoxCommand ComboBox { get; }

        public override bool Enabled
        {
            get
            {
                if (DiagramView == null)
                    return false;

                ZoomAmount = DiagramView.DocScale;
                // For example, a DocScale of 1.25 shows as "125%". SetComboValue writes only when
                // that text differs from what the combo already holds.
                SetComboValue(Convert.ToInt32(DiagramView.DocScale * 100));
                return base.Enabled;
            }
        }

        private bool _ChangedProgrammatically = false;
        private void _ComboBox_ControlValueChanged(object sender, System.EventArgs e)
        {
            if (_ChangedProgrammatically)
                return;

            var combo = (Selmerel.UserInterface.Interfaces.Commands.ISelmerelBarComboBoxCommand)sender;

            // Empty text is replaced by "100%" and handled as nothing more, so no zoom is applied
            // for it.
            if (string.IsNullOrEmpty(combo.ControlValue))
            {
                combo.ControlValue = "100%";
                return;
            }

            if (combo.ControlValue == ZoomComboBoxCommand._FitToWindow)
            {
                DiagramView.ZoomToFit();
                return;
            }

            if (combo.ControlValue == ZoomComboBoxCommand._ZoomIn)
            {
                DiagramView.ZoomIn();
                return;
            }

            if (combo.ControlValue == ZoomComboBoxCommand._ZoomOut)
            {
                DiagramView.ZoomOut();
                return;
            }

            var perStr = 100F;
            var perPos = ComboBox.ControlValue.IndexOf("%", JaldaLinContext.CaseSensitiveStringComparison);

            // Text typed without a sign, such as "150", gets "%" appended, and the search is then
            // repeated to locate it. The flag makes the handler return at once if this write
            // raises it again.
            if (perPos < 0)
            {
                _ChangedProgrammatically = true;
                combo.ControlValue += "%";
                _ChangedProgrammatically = false;
                perPos = combo.ControlValue.IndexOf("%", JaldaLinContext.CaseSensitiveStringComparison);
            }

            // A failed parse leaves perStr at 0, which the next check turns into 1, i.e. 100%. A
            // value of "250%" gives 2.5.
            float.TryParse(combo.ControlValue.Substring(0, perPos), out perStr);
            var value = perStr / 100;
            if (value <= 0)
                value = 1;

            // Results below 10% or above 300% are dropped silently, and the current zoom stays as
            // it was.
            if (value < 0.1F || value > 3F)
                return;

            ZoomAmount = value;
            Perform();
        }

        private void SetComboValue(int zoomAmount)
        {
            var cmbValue = zoomAmount + "%";
            if (cmbValue != ComboBox.ControlValue)
            {
                ComboBox.ControlValue = cmbValue;
            }
        }

        protected override void Perform()
        {
            // Bounds are applied to a local copy, so ZoomAmount itself keeps the value it was
            // given.
            var amount = ZoomAmount;
            DiagramViewBaseWPF.EnsureScaleBounds(ref amount);
            DiagramView.DocScale = amount;
        }
    }

}
