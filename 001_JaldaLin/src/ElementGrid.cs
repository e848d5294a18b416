/*
 * Builds a form-style grid where each element takes one or more rows: an optional label in the
 * first column, controls in the second, and a fixed 88-wide third column. Every row is created up
 * front with zero height and gains height only when controls are added, so unused rows stay
 * collapsed. The public AddElementControls overloads all lead into one private overload that
 * places views and sizes rows. AddElementControls2 also returns an ElementGridRow that later shows
 * or hides its row by restoring or zeroing the height. The RemoveElementControls methods collapse
 * rows again and take their views out of Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class ElementGrid : Grid
    {
        readonly double SPACING = SelmerelSizes.StandardSpacing;

        /// <summary>
        /// elementSpacing, when given, replaces the standard spacing added to each row height.
        /// </summary>
        public ElementGrid(int maxRowIndex, int lw = 2, int cw = 5, double width = -1, double elementSpacing = -1) : base()
        {
            if (elementSpacing >= 0)
            {
                SPACING = elementSpacing;
            }

            RowSpacing = 0;
            ColumnSpacing = 2;
            RowDefinitions = new RowDefinitionCollection();
            // The negative right margin equals the fixed third column's width, so that column
            // reaches past the grid's right edge.
            Margin = new Thickness(0, 0, -88, 0);

            if(width < 0)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lw, GridUnitType.Star) });
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(cw, GridUnitType.Star) });
            }
            else
            {
                // Splits an explicit width in the lw:cw ratio: with lw 2, cw 5 and width 350, the
                // columns become 100 and 250.
                double lw2 = lw * width / (lw + cw);
                double cw2 = cw * width / (lw + cw);
                ColumnDefinitions.Add(new ColumnDefinition { Width = lw2 });
                ColumnDefinitions.Add(new ColumnDefinition { Width = cw2 });
            }

            ColumnDefinitions.Add(new ColumnDefinition { Width = 88 });

            // Creates maxRowIndex rows, indices 0 to maxRowIndex-1, all of zero height; adding a
            // control at or beyond that count throws when its row definition is indexed.
            for (int i = 0; i < maxRowIndex; i++)
            {
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            }
        }

        public void AddElementControls(int rowIndex, double spacing, params View[] controls)
        {
            AddElementControls(rowIndex, spacing, null, controls);
        }

        /// <summary>
        /// Label converts to View here, so this resolves to the private overload with the caller's
        /// spacing instead of SPACING.
        /// </summary>
        public void AddElementControls(int rowIndex, double spacing, Label label, params View[] controls)
        {
            AddElementControls(rowIndex, label, spacing, controls);
        }

		public ElementGridRow AddElementControls(int rowIndex, params View[] controls)
		{
            return AddElementControls(rowIndex, null, controls);
		}

        public ElementGridRow AddElementControls(int rowIndex, Label label, params View[] controls)
        {
            return AddElementControls2(rowIndex, label, controls);
        }

        public ElementGridRow AddElementControls2(int rowIndex, View label, params View[] controls)
        {
            AddElementControls(rowIndex, label, SPACING, controls);
            // Reads back the first row's height, which already includes the spacing, so
            // ElementGridRow can restore exactly that value when the row is shown again.
            double height = RowDefinitions[rowIndex].Height.Value;
            return new ElementGridRow(this, rowIndex, height);
        }

        void AddElementControls(int rowIndex, View label, double spacing, params View[] controls)
        {
            if (label != null)
            {
                this.Children_Add(label, 0, rowIndex);
                if (controls.Length > 1)
                {
                    Grid.SetRowSpan(label, controls.Length);
                }

                // A label with no controls spans both columns, and its row height gets no spacing
                // added.
                if(!controls.Any())
                {
                    Grid.SetColumnSpan(label, 2);
                    RowDefinitions[rowIndex].Height = label.HeightRequest > -1 ? label.HeightRequest : SelmerelSizes.StandardHeight;
                }
            }

            for (int i = 0; i < controls.Length; i++)
            {
                View control = controls[i];
                control.VerticalOptions = LayoutOptions.Center;
                // HeightRequest is -1 when unset in MAUI, so a row with neither size set falls
                // back to StandardHeight; a label left unset and a control of 30 give 30 plus
                // spacing.
                double height = Math.Max(label?.HeightRequest ?? 0, control.HeightRequest);
                if(height < 1)
                {
                    height = SelmerelSizes.StandardHeight;
                }

                RowDefinitions[rowIndex + i].Height = height + spacing;
                // Controls go in the second column beside a label; without a label they span the
                // first two columns.
                this.Children_Add(control, label != null ? 1 : 0, rowIndex + i);
                if (label == null)
                {
                    Grid.SetColumnSpan(control, 2);
                }
            }
        }

        public void RemoveElementControls(params View[] controls)
        {
            foreach (View control in controls)
            {
                if (control != null && Children.Contains(control))
                {
                    int rowIndex = Grid.GetRow(control);
                    if (RowDefinitions[rowIndex].Height.Value != 0)
                    {
                        RowDefinitions[rowIndex].Height = new GridLength(0);
                    }
                    // Children cannot change while it is being enumerated, so the row's views are
                    // gathered first and removed afterwards; a label spanning several rows goes
                    // only when its own first row is cleared.
                    List<View> toRemove = new List<View>();
                    foreach (View child in Children)
                    {
                        if (Grid.GetRow(child) == rowIndex)
                        {
                            toRemove.Add(child);
                        }
                    }

                    foreach (View child in toRemove)
                    {
                        Children.Remove(child);
                    }
                }
            }
        }

        public void RemoveElementControls(int fromRowIndex)
        {
            int rowCount = RowDefinitions.Count;

            List<View> toRemove = new List<View>();

            for (int rowIndex = fromRowIndex; rowIndex < rowCount; rowIndex++)
            {
                if (RowDefinitions[rowIndex].Height.Value != 0)
                {
                    RowDefinitions[rowIndex].Height = new GridLength(0);
                }

                foreach (View child in Children)
                {
                    if (Grid.GetRow(child) == rowIndex)
                    {
                        toRemove.Add(child);
                    }
                }
            }
            
            foreach (View child in toRemove)
            {
                Children.Remove(child);
            }
        }
    }

    /// <summary>
    /// Handle for one grid row that keeps the height the row had when filled, so visibility can be
    /// toggled without recomputing it.
    /// </summary>
    public class ElementGridRow
	{
        private readonly ElementGrid _grid;
        private readonly int _index;
        private readonly double _height;

        public int Index
		{
			get => _index;
		}

        public ElementGridRow(ElementGrid grid, int index, double height)
		{
            _grid = grid;
            _index = index;
            _height = height;
		}

        public bool IsVisible
		{
			get => _grid.RowDefinitions[_index].Height.Value > 0;
			set
			{
                foreach(var child in _grid.Children)
				{
					// Only views whose row is exactly this index are hidden or shown; a label
					// spanning down from an earlier row is left as it is.
					if(_grid.GetRow(child) == _index)
					{
                        if(child is View view)
						{
                            view.IsVisible = value;
						}
					}
				}

                _grid.RowDefinitions[_index].Height = value ? _height : 0;
            }
		}
	}
}
