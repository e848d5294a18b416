/*
 * Looks up WPF drawing images in the XAML icon resource dictionary. The key is built by appending
 * "DrawingImage" to the icon id, and a fixed key is used when the lookup finds nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Image = System.Drawing.Image;
using ResourceDictionary = System.Windows.ResourceDictionary;

namespace Selmerel.TransferFlowUI.Common
{
    internal class SVGIconManager
    {
        static readonly ResourceDictionary SVGIconDictonary = new ResourceDictionary();

        /// <summary>
        /// The private constructor means the class is used only through its static members.
        /// </summary>
        private SVGIconManager()
        {
        }

        private static void SetDictonarySource()
        {
            SVGIconDictonary.Source = new Uri("pack://application:,,,/Selmerel.TransferFlowUI;component/DiagramWPF/lib/dictonary/IconsDictionary.xaml", UriKind.RelativeOrAbsolute);
        }

        public static System.Windows.Media.ImageSource GetImageSource(string IconId)
        {
            // The dictionary Source is reassigned on every call before the lookup.
            SetDictonarySource();

            // For the id "Foo" the key is "FooDrawingImage". The ResourceDictionary indexer
            // returns null for an absent key, which selects the fallback.
            if (SVGIconDictonary[IconId + "DrawingImage"] != null)
            {
                return SVGIconDictonary[IconId + "DrawingImage"] as System.Windows.Media.ImageSource;
            }

            return SVGIconDictonary["CobolFilePageDrawingImage"] as System.Windows.Media.ImageSource;
        }

    }
}
