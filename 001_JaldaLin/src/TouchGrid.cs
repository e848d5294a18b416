/*
 * Base grid that registers the overridable OnClicked with a SelmerelTouch attached to itself; Init
 * places a left view and an input-transparent right view in two columns.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin
{
	public abstract class TouchGrid : Grid
	{
		protected TouchGrid() : base()
		{	
			ColumnSpacing = SelmerelSizes.Spacing;

			var touch = new SelmerelTouch();
			touch.AddClickedHandler(OnClicked)
			      .Attach(this);		
		}

        protected void Init(View left, View right)
        {
            right.InputTransparent = true;
            this.Children_Add(left, 0, 0);
            this.Children_Add(right, 1, 0);
        }

        protected virtual void OnClicked()
		{
		}
	}
}
