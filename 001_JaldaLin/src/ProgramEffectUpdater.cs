namespace JaldaLin
{
	internal class ProgramEffectUpdater
	{
		private readonly IEditor _editor;
		private int? _programSpeedValue = null;
		private int? _layersSpeedValue = null;
		private int? _lastEffectId = null;

		public ProgramEffectUpdater(IEditor editor)
		{
			_editor = editor;
		}

		public void UpdateEffect(int effectId)
		{
			var effect = EffectsRepository.GetEffect(effectId);
			// Fade is always reset to 100 when the effect changes.
			this._editor.Program.Effect = effect.Value;
			this._editor.Program.EffectId = effectId;
			this._editor.Program.RandomChaserEnabled = effect.ChaserEnabled;
			this._editor.Program.RandomChaserConfig = effect.ChaserConfig;
			this._editor.Program.Strobe = effect.DefaultStrobe;
			this._editor.Program.BPMRange = effect.BPMRange;
			this._editor.Program.Fade = 100;
			
			// В режиме редактора слоёв используется 'эффект' статический цвет (999)
			// Поэтому переходы в этот режим и обратно могут потерять долго настраиваемую скорость программы
			// Поэтому при переходе в этот режим, запиливается текущая скорость программы,
			// а при переходе обратно отдаётся то же самое значение скорости
			// Точно так же для значения скорости в редакторе слоёв
			if (effectId == 999)
			{
				// Switching into the layer editor stores the program speed and restores the layers
				// speed, defaulting to 120.
				_programSpeedValue = _editor.Program.Speed16bit;
				if (this._layersSpeedValue.HasValue)
				{
					this._editor.Program.Speed16bit = this._layersSpeedValue.Value;
					this._layersSpeedValue = null;
				}
				else
				{
					this._editor.Program.Speed16bit = 120;
				}
			}
			else if (_lastEffectId is not null && _lastEffectId.Value == 999)
			{
				// Leaving the layer editor keeps its speed and brings back the stored program
				// speed, defaulting to 1000.
				this._layersSpeedValue = this._editor.Program.Speed16bit;
				if (this._programSpeedValue.HasValue)
				{
					this._editor.Program.Speed16bit = this._programSpeedValue.Value;
					this._programSpeedValue = null;
				}
				else
				{
					this._editor.Program.Speed16bit = 1000;
				}
			}
			// Recorded last so the next call can tell whether it is leaving effect 999.
			this._lastEffectId = effectId;
		}
	}
}
