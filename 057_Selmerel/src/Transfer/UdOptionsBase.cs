namespace Selmerel.Transfer
{
	/// <summary>
	/// Base options for a type of content managed by this object
	/// </summary>
	public class UdOptionsBase
	{
		/// <summary>
		/// Defines the content type that this object is managing, e.g. QuickView
		/// </summary>
		public UdContentType ContentType { get; set; }

		/// <summary>
		/// Font name
		/// </summary>
		public string FontName { get;set; }

		/// <summary>
		/// Font size
		/// </summary>
		public float FontSize { get; set; }
	}
}
