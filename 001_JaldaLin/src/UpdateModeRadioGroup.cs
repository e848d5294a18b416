/*
 * Radio group over firmware update modes that passes each button click, with its mode, to
 * ButtonClicked.
 */
using System;

using static JaldaLin.FirmwareUpdateMode;

namespace JaldaLin
{
	public class UpdateModeRadioGroup : RadioGroup<FirmwareUpdateMode, IRadioButton>
	{
		public event Action<FirmwareUpdateMode> ButtonClicked;

		protected override void OnButtonClicked(FirmwareUpdateMode value)
		{
			ButtonClicked?.Invoke(value);
		}
	}
}
