/*
 * Hosts a ColorSelectorView for an IColorHolder, and shows it only while the holder reports a
 * selected color. It reserves space with an empty AbsoluteLayout in the editor's element list.
 * After a short delay it overlays the selector view at that placeholder's position and size.
 * Removing the element tears down both, restores editor scrolling and can scroll back to the
 * start.
 */
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;

namespace JaldaLin
{
	public class ColorSelectorElement : EditorElement
	{
		private readonly IColorHolder _colorHolder;

		public double Spacing { get; set; }
		public Func<double> ColorSelectorHeight { get; set; }
		public bool ScrollToStartOnRemoved { get; set; } = true;

		private AbsoluteLayout _container;
		private ColorSelectorView _colorSelector;

		public ColorSelectorElement(int elementIndex, IEditor editor, IColorHolder colorHolder)
			: base(elementIndex, editor)
		{
			_colorHolder = colorHolder;
		}

		protected override bool IsActive()
		{
			return _colorHolder.SelectedColor != null;
		}

		protected override void RenderControls()
		{
			base.RenderControls();

			_container = new AbsoluteLayout { HorizontalOptions = LayoutOptions.Fill };
			UpdateHeight();

			_editor.AddElementControls(_elementIndex, Spacing, _container);

			_colorSelector = new ColorSelectorView(this, _colorHolder, _editor, DataService.Instance.IndexedColors);
			Test1();
		}

		/// <summary>
		/// Waits 500 ms so the placeholder has been laid out, then copies its X, Y, Width and
		/// Height onto the selector. The null check covers controls that were removed during the
		/// wait.
		/// </summary>
		private async void Test1()
		{
			await Task.Delay(500);
			if (_container == null || _colorSelector == null)
			{
				return;
			}
			var x = _container.X;
			var y = _container.Y;
			var w = _container.Width;
			var h = _container.Height;

			var cs = _colorSelector;
			cs.TranslationX = x;
			cs.TranslationY = y;
			cs.WidthRequest = w;
			cs.HeightRequest = h;
			_editor.AddView2(cs);
		}

		protected override void RemoveControls()
		{
			base.RemoveControls();
			_colorSelector.WillDisappear();
			_colorSelector.RemoveFromParent();
			_editor.RemoveElementControls(_container);
			_colorSelector = null;
			_container = null;
			_editor.SetScrollable(true);
			if (ScrollToStartOnRemoved)
			{
				_editor.ScrollToControl(null);
			}
		}

		protected override void UpdateControls()
		{
			_colorSelector?.UpdateCurrentColor();
		}

		public void EndEditing()
		{
			_colorSelector?.EndEditing();
		}

		/// <summary>
		/// Needs ColorSelectorHeight to be set and the container to exist. For example, a height
		/// function returning 730 with Spacing 10 gives a request of 720.
		/// </summary>
		public void UpdateHeight()
		{
			var h = ColorSelectorHeight();
			_container.HeightRequest = h - Spacing;
		}
	}
}
