/*
 * Collects parameter-info tooltips in the order added, through single or batch calls that take
 * strings or ParameterInfoToolTip objects. ToolTipTexts is a lazy projection, so it also reflects
 * tooltips added after it is read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.WindowsControls
{
	public class OpenParameterInfoOperation : ILanguageOperation
	{
		private readonly List<ParameterInfoToolTip> _ToolTips = new List<ParameterInfoToolTip>();

		public IEnumerable<string> ToolTipTexts => _ToolTips.Select(item => item.Text);

		public bool SelectNext { get; set; }

		public void AddToolTip(ParameterInfoToolTip toolTip)
		{
			_ToolTips.Add(toolTip);
		}

		public void AddToolTip(string text)
		{
			_ToolTips.Add(new ParameterInfoToolTip(text));
		}

		public void AddToolTipRange(IEnumerable<string> toolTipTexts)
		{
			_ToolTips.AddRange(toolTipTexts.Select(text => new ParameterInfoToolTip(text)));
		}

		public void AddToolTipRange(IEnumerable<ParameterInfoToolTip> toolTips)
		{
			_ToolTips.AddRange(toolTips);
		}
	}
}
