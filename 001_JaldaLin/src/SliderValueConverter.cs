/*
 * Base converter holding a slider's range. It formats values as plain numbers and its EditValue
 * does nothing; subclasses override both to add units and an entry popup.
 */
using System;

namespace JaldaLin
{
	public class SliderValueConverter
	{
		public double Min { get; private set; }
		public double Max { get; private set; }
		
		protected SliderValueConverter(double min, double max)
		{
			Min = min;
			Max = max;
		}
		
		public virtual string FormatValue(double value)
		{
			return value.ToString();
		}
		
		public virtual void EditValue(string title, double value, Action<double> callback)
		{
			//Do Nothing
		}
	}
}
