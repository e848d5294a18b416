/*
 * Static geometry helpers for a drawing surface: testing whether a point lies near a line segment,
 * and building eight 4x4 handle squares at a rectangle's corners and edge midpoints. DrawPorts
 * outlines those handles and the rectangle; InCorner returns the index of the handle under a
 * point, cast to Corner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Selmerel.TransferControls
{
	class DrawingSupport
	{
		static public int PointOnLine(Point P, Point[] line)
		{


			// Only the first two points are used, so the array needs at least two.
			return PointOnLine(P, line[0], line[1]);
		}

		static public int PointOnLine(Point P, Point A, Point B)
		{
			int precision = 10;
			// Cross product over an approximate segment length (longer delta plus half the
			// shorter); e.g. A=(0,0), B=(10,0), P=(5,3) gives 30/10 = 3. Max(1, ...) avoids
			// dividing by zero when A equals B.
			int d = Math.Abs((P.Y - A.Y) * (B.X - A.X) - (P.X - A.X) * (B.Y - A.Y)) / Math.Max(1, Math.Abs(B.X - A.X) + Math.Abs(B.Y - A.Y) - Math.Min(Math.Abs(B.X - A.X), Math.Abs(B.Y - A.Y)) / 2);
			// Bounding box widened by the tolerance, so points on the line's extension past either
			// end are rejected.
			bool bPointInsideLimits = (P.X >= Math.Min(A.X, B.X) - precision && P.X < Math.Max(A.X, B.X) + precision && P.Y >= Math.Min(A.Y, B.Y) - precision && P.Y < Math.Max(A.Y, B.Y) + precision);

			if (d <= precision && bPointInsideLimits)
			{
				return d;
			}
			else return -1;
		}

		private static Rectangle[] GetFrameRects(Rectangle clientRect)
		{
			Rectangle[] rects = new Rectangle[8];
			int width = (clientRect.Right - clientRect.Left) / 2;
			int height = (clientRect.Bottom - clientRect.Top) / 2;

			// Handles go counterclockwise from top-left; this index order is what InCorner
			// returns. Width and height here are overwritten below.
			rects[0] = new Rectangle(clientRect.Left, clientRect.Top, clientRect.Left, clientRect.Top);
			rects[1] = new Rectangle(clientRect.Left, clientRect.Top + height, clientRect.Left, clientRect.Top + height);
			rects[2] = new Rectangle(clientRect.Left, clientRect.Bottom, clientRect.Left, clientRect.Bottom);
			rects[3] = new Rectangle(clientRect.Left + width, clientRect.Bottom, clientRect.Left + width, clientRect.Bottom);
			rects[4] = new Rectangle(clientRect.Right, clientRect.Bottom, clientRect.Right, clientRect.Bottom);
			rects[5] = new Rectangle(clientRect.Right, clientRect.Top + height, clientRect.Right, clientRect.Top + height);
			rects[6] = new Rectangle(clientRect.Right, clientRect.Top, clientRect.Right, clientRect.Top);
			rects[7] = new Rectangle(clientRect.Left + width, clientRect.Top, clientRect.Left + width, clientRect.Top);

			for (int i = 0; i < rects.Length; i++)
			{
				rects[i].Height = 4;
				rects[i].Width = 4;
			}

			return rects;
		}

		static public void DrawPorts(System.Drawing.Graphics g, Rectangle clientRect)
		{
			Rectangle[] frameRects = GetFrameRects(clientRect);
			Brush brush = Brushes.Blue;
			Pen frameColor = Pens.Black;

			g.DrawRectangles(frameColor, frameRects);
			g.DrawRectangle(frameColor, clientRect);
		}

		static public Corner InCorner(System.Drawing.Graphics g, Point point, Rectangle clientRect)
		{
			Rectangle[] frameRects = GetFrameRects(clientRect);

			for (int i = 0; i < frameRects.Length; i++)
			{
				if (frameRects[i].Contains(point))
				{
					// The first handle containing the point wins.
					return (Corner)i;
				}
			}

			return Corner.NoCorner;
		}
	}
}
