/*
 * Variant of the image-file plot that only changes the title and plot type. It keeps all
 * ImageFileProperties flags.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
	[Serializable]
	public class ImageFileDecisionTreeProperties : ImageFileProperties
	{
		public ImageFileDecisionTreeProperties()
		{
			Title = "ImageFileDecisionTree";
			plotType = PlotType.ImageFileDecisionTree;
		}
	}
}
