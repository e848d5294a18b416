/*
 * The base grid of a tile, with a star content row over a fixed title row; assigning TileItem
 * renders the item, or resets the tile when null.
 */
namespace JaldaLin;

public abstract class TileView : Grid
{
	ITileItem _tileItem;

	protected TileView()
	{
		RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
		RowDefinitions.Add(new RowDefinition { Height = SelmerelSizes.TitleBoxSize });
		InputTransparent = false;
		Margin = SelmerelSizes.TileGridSpacing;
		IsClippedToBounds = true;
	}

	public abstract bool AddMode { get; set; }

	public abstract void RenderItem();

	public abstract void Reset();

	public ITileItem TileItem
	{
		get => _tileItem;
		set
		{
			_tileItem = value;
			if (_tileItem == null)
			{
				Reset();
				return;
			}

			RenderItem();
		}
	}
}
