/*
 * A page that lays out a fixed number of square tile views in a grid, with a header row on top and
 * a padding column on each side. InitLayout must run before the first size pass, because the size
 * handler reads the grid configuration. Each size change recomputes the tile size and the padding,
 * then UpdateGridLayout resizes the rows and columns and places the tiles. RenderData fills the
 * tiles by the items' PagePosition. The coordinate helpers convert between page points and tile
 * positions, using TileSize, PaddingColumnWidth and HeaderHeight.
 */
namespace JaldaLin;

public class TileGridPage<TItem, TView> : BaseCarouselPage<IEnumerable<TItem>>, ISizeAllocatedMixinClient
	where TItem : ITileItem where TView : TileView, new()
{
	readonly SizeAllocatedMixin _sizer;
	protected GridConfiguration _gridConfiguration;
	protected View _headerView;

	public virtual bool HasHeader { get; protected set; }
	public List<TView> TileViews { get; set; }
	public double TileSize { get; private set; }
	public double PaddingColumnWidth { get; private set; }
	protected bool IsLandscape => Width > Height;
	protected double HeaderHeight => _headerView?.Height ?? 0;


	public TileGridPage()
	{
		_sizer = new SizeAllocatedMixin(this, 20);

		TileViews = [];

		RowSpacing = 0;
		ColumnSpacing = 0;
	}

	public void InitLayout(GridConfiguration gridConfiguration)
	{
		_gridConfiguration = gridConfiguration;

		// Enough extra rows and columns for either orientation; unused ones are later collapsed.
		// For 3 rows and 4 columns this gives 6 columns and 5 rows.
		var gridSize = Math.Max(_gridConfiguration.Rows, _gridConfiguration.Columns);

		// define outer column definitions
		ColumnDefinitions = [
			new ColumnDefinition(),// padding
			new ColumnDefinition(),//padding
		];
		// define outer row definitions
		RowDefinitions = [
			new RowDefinition { Height=GridLength.Auto }//header
		];
		// define inner row and column definitions
		for (var i = 0; i < gridSize; i++)
		{
			ColumnDefinitions.Add(new ColumnDefinition());
			RowDefinitions.Add(new RowDefinition());
		}

		for (var i = 0; i < _gridConfiguration.CellsCount; i++)
		{
			// Tiles are added without a row or column; UpdateGridLayout places them.
			var tileGridView = new TView();
			TileViews.Add(tileGridView);

			Children.Add(tileGridView);
		}

		if (HasHeader)
		{
			_headerView = GetHeaderView();
			this.Children_Add(_headerView, 0, 0);

			Grid.SetColumnSpan(_headerView, ColumnDefinitions.Count);
		}
	}

	/// <summary>
	/// Subclasses that set HasHeader must override this, because InitLayout calls it.
	/// </summary>
	protected virtual View GetHeaderView()
	{
		throw new NotImplementedException("GetHeaderView method is not implemented.");
	}

	public override async void RenderData(IEnumerable<TItem> data, int index, bool isArrange = false)
	{
		for (var pagePosition = 0; pagePosition < _gridConfiguration.CellsCount; pagePosition++)
		{
			// Positions without an item stay visible only in add mode, and clearing TileItem makes
			// the tile reset.
			var tileItem = data.FirstOrDefault(x => x.PagePosition == pagePosition);
			if (tileItem == null)
			{
				TileViews[pagePosition].IsVisible = TileViews[pagePosition].AddMode;
				TileViews[pagePosition].TileItem = null;
			}
			else if (TileViews[pagePosition].TileItem != (ITileItem)tileItem)
			{
				TileViews[pagePosition].TileItem = tileItem;
				if (isArrange && !TileViews[pagePosition].IsVisible)
					await Task.Delay(20);

				TileViews[pagePosition].IsVisible = true;
			}
		}
	}

	public TView GetTileByLocation(Microsoft.Maui.Graphics.Point point)
	{
		// Strict bounds, so a point exactly on a tile edge matches none.
		return TileViews.FirstOrDefault(t => t.X < point.X && t.X + t.Width > point.X && t.Y < point.Y && t.Y + t.Height > point.Y);
	}

	public Microsoft.Maui.Graphics.Point GetTileLocation(int position)
	{
		var row = position / _gridConfiguration.Columns;
		var col = position - row * _gridConfiguration.Columns;
		// With 4 columns, position 6 gives row 1 and column 2, so x = padding + 2 × TileSize +
		// spacing, the spacing matching TileView's margin.
		var x = PaddingColumnWidth + col * TileSize + SelmerelSizes.TileGridSpacing;
		var y = row * TileSize + SelmerelSizes.TileGridSpacing + HeaderHeight;
		return new Microsoft.Maui.Graphics.Point(x, y);
	}

	public TView GetTileByPagePosition(int pagePosition)
	{
		return TileViews.ElementAt(pagePosition);
	}

	public int GetArrangePosition(Microsoft.Maui.Graphics.Point point, bool end)
	{
		point.X -= PaddingColumnWidth;
		point.Y -= HeaderHeight;

		if (end)
		{
			// Dropping clamps Y to the centres of the first and last rows. With TileSize 100 and 3
			// rows, Y stays between 50 and 250, so Y 260 becomes row 2.
			point.Y = Math.Max(point.Y, TileSize * 0.5);
			point.Y = Math.Min(point.Y, TileSize * (0.5 + _gridConfiguration.Rows - 1));
		}

		var column = (int)(point.X / TileSize);

		return (int)(point.Y / TileSize) * _gridConfiguration.Columns + column;
	}

	public void DeselectAllTiles()
	{
		foreach (var tileView in TileViews.Where(x => x.TileItem?.IsSelected == true))
		{
			tileView.TileItem.IsSelected = false;
			tileView.RenderItem();
		}
	}

	protected override void OnSizeAllocated(double width, double height)
	{
		base.OnSizeAllocated(width, height);

		_sizer.OnSizeAllocated();
	}

	void UpdateGridLayout()
	{
		// If moved during transition animation, set the setup value again.
		if (TranslationX < 0)
			TranslationX = -Width;
		if (TranslationX > 0)
			TranslationX = Width;

		// The loop runs far enough to reach every column index, including the trailing padding
		// column.
		var end = Math.Max(_gridConfiguration.Columns, _gridConfiguration.Rows) + 3;
		for (int i = 0; i < end; i++)
		{
			var rowDefinition = RowDefinitions.ElementAtOrDefault(i + 1);
			var columnDefinition = ColumnDefinitions.ElementAtOrDefault(i);
			// Columns 1 to Columns get the tile size and the others collapse. The padding columns
			// are then set again just below.
			if (i > 0 && i < _gridConfiguration.Columns + 1)
			{
				ColumnDefinitions[i].Width = TileSize;
			}
			else if (columnDefinition != null)
			{
				columnDefinition.Width = 0;
			}
			// Row 0 is the auto-sized header.
			if (i == 0) continue; // skip header
			if (i < _gridConfiguration.Rows + 1)
			{
				RowDefinitions[i].Height = TileSize;
			}
			else if (rowDefinition != null)
			{
				rowDefinition.Height = 0;
			}
		}

		ColumnDefinitions[0].Width = PaddingColumnWidth; // first padding column
		ColumnDefinitions[ColumnDefinitions.Count() - 1].Width = PaddingColumnWidth; // last padding column

		for (var i = 0; i < _gridConfiguration.CellsCount; i++)
		{
			var view = TileViews[i];
			// Offset by one for the padding column and the header row. With 4 columns, tile 5
			// lands in row 2, column 2.
			var col = i % _gridConfiguration.Columns + 1;
			var row = i / _gridConfiguration.Columns + 1;
			Grid.SetRow(view, row);
			Grid.SetColumn(view, col);
		}
	}

	public TView GetTileView(TItem item)
	{
		if (item == null) return null;

		return TileViews.FirstOrDefault(x => x.TileItem == (ITileItem)item);
	}

	void ISizeAllocatedMixinClient.OnSizeAllocatedMixin(double width, double height)
	{
		_gridConfiguration.Landscape = IsLandscape;
		var tileWidth = Width / _gridConfiguration.Columns;
		// Example: width 800, height 600, header 40, no padding, 4 × 3 grid gives min(200,
		// 186.67); the padding becomes (800 − 746.67) / 2 = 26.67 on each side.
		var tileHeight = (Height - Padding.Top - Padding.Bottom - HeaderHeight) / _gridConfiguration.Rows;

		var tileSize = Math.Min(tileWidth, tileHeight);
		// Relayout happens only for a positive size and a changed tile size; a negative result is
		// clamped to 0.
		if (width > 0 && height > 0 && TileSize != tileSize)
		{
			TileSize = tileSize < 0 ? 0 : tileSize;
			PaddingColumnWidth = (Width - _gridConfiguration.Columns * TileSize) / 2;

			UpdateGridLayout();
		}

	}

	double ISizeAllocatedMixinClient.Height => Height;
}
