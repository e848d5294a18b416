/*
 * CreateInstance asks BaseControlFactory for a toolbar, stores its wrapper in a static field,
 * replacing any previous one, and returns it. The private constructor registers each instance in
 * the static ListToolBarRenderers list.
 */
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.UserInterface.Factory;

namespace Selmerel.IDE
{
    public class SelmerelToolbar : UiToolBar
    {
        private SelmerelToolbar()
        {
            ListToolBarRenderers.Add(this);
        }

        public static ISelmerelToolBar CreateInstance()
        {
            _toolBar = BaseControlFactory.CreateToolBar().Wrapper;
            return _toolBar;
        }

        public static List<ISelmerelToolBar> ListToolBarRenderers = new List<ISelmerelToolBar>();
        private static readonly int _MaximumHeight = 36;
        private static ISelmerelToolBar _toolBar;
    }
}
