/*
 * Extension entry points that build parameter meta, run resolution, and round-trip parameter
 * values through the item's ParameterXml.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public static class ItemDataParameters
	{
		public static MetaObject BuildParameterMeta(this IHasResolvableParameters itemData)
		{
			var proc = new ItemDataParameterMetaBuilder(itemData);
			return proc.Build();
		}

		public static void ResolveParameters(this IHasResolvableParameters itemData, ParameterContext context)
		{
			var proc = new ItemDataParameterResolver(context, itemData);
			proc.Resolve();
		}

		public static CDataObject BuildParameters(this IHasResolvableParameters itemData)
		{
			// A cached ParameterMeta is used when present. Blank XML yields an empty object over
			// that meta.
			var meta = itemData.ParameterMeta ?? itemData.BuildParameterMeta();

			return !string.IsNullOrWhiteSpace(itemData.ParameterXml) ?
				ObjectXmlConverter.ReadXml(meta, itemData.ParameterXml) :
				new CDataObject(meta);
		}

		public static void SaveParameters(this IHasResolvableParameters itemData, CDataObject obj)
		{
			itemData.ParameterXml = ObjectXmlConverter.WriteXml(obj);
		}

		/// <summary>
		/// Rebuilds the whole parameter object from XML, changes one named value, and writes all of
		/// it back.
		/// </summary>
		public static void SetParameterValue(this IHasResolvableParameters itemData, NameValue nv)
		{
			var obj = itemData.BuildParameters();
			obj.SetValue(nv.Name, nv.Value);
			itemData.SaveParameters(obj);
		}
	}
}
