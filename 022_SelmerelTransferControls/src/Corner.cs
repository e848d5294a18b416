namespace Selmerel.TransferControls
{
	/// <summary>
	/// The frame handle a point falls in; the values follow the order of DrawingSupport.GetFrameRects.
	/// </summary>
	enum Corner
	{
		TopLeft,
		MiddleLeft,
		BottomLeft,
		BottomMiddle,
		BottomRight,
		MiddleRight,
		TopRight,
		TopMiddle,
		NoCorner
	}
}
