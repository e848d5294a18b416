/*
 * A non-generic base that lets the overlay call back into any combo box; GetParentElement walks up
 * Parent until the type matches.
 */
namespace JaldaLin;

public abstract class ComboBox : ContentView
{
	protected ComboBox()
	{
	}

	public TElement GetParentElement<TElement>(Element view) where TElement : Element
	{
		if (view == null) return null;

		return view as TElement ?? GetParentElement<TElement>(view.Parent);
	}

	public virtual void ItemsTouchHandler(object sender, TouchActionEventArgs args)
	{

	}

	public virtual void BackgroundTouchHandler()
	{

	}
}
