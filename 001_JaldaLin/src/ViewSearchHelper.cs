/*
 * Finds the first view of a given type whose on-page rectangle contains a point. It collects
 * candidates by walking layouts, page content and scroll view content. Each candidate is then
 * hit-tested with UIUtils.GetLocationOnPage and its Bounds size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public static class ViewSearchHelper
    {
        public static TView FindViewUnderPoint<TView>(Element rootView, Point screenCoordinates) where TView : View
        {
            // Candidates come in tree order and the first hit is returned, so an outer view wins
            // over a later overlapping one.
            var viewList = FindViewsOfType<TView>(rootView);
            
            // Fractional coordinates are truncated to whole units before testing.
            var point = new System.Drawing.Point((int)screenCoordinates.X, (int)screenCoordinates.Y);
            
            foreach (var view in viewList)
            {
                if (IsTouchInsideView(point, view))
                {
                    return view;
                }
            }
            
            return null;
        }
        
        private static List<TView> FindViewsOfType<TView>(Element view) where TView : View
        {
            var result = new List<TView>();
            
            // A view that is already of type TView ends the descent; views nested inside it are
            // not collected.
            if (view is TView typedView)
            {
                result.Add(typedView);
                return result;
            }
            
            var layout = view as Layout;
            // Children are found only through a Layout, a page's Layout content, or a ScrollView's
            // Layout content (directly or as page content). Other containers contribute no
            // children.
            if (layout == null) layout = (view as ContentPage)?.Content as Layout;
            if (layout == null) layout = ((view as ScrollView)?.Content ?? ((view as ContentPage)?.Content as ScrollView)?.Content) as Layout;
            var childrenList = layout?.Children ?? new List<IView>();
                    
            foreach (var child in childrenList)
            {
                // Assumes every IView child is an Element, as MAUI views are.
                var element = (Element)child;
                    
                if (element is TView childView)
                {
                    result.Add(childView);
                }
                    
                result.AddRange(FindViewsOfType<TView>(element));
            }
            
            return result;
        }
        
        private static bool IsTouchInsideView(System.Drawing.Point screenCoordinates, View view)
        {
            // The position is relative to the enclosing SelmerelPageContent, so the point must be
            // in that same space despite the parameter name.
            var locationOnPage = UIUtils.GetLocationOnPage(view);
            var x = locationOnPage.X;
            var y = locationOnPage.Y;
            
            var viewRect = new Rect(x, y, view.Bounds.Width, view.Bounds.Height);

            return viewRect.Contains(new Point(screenCoordinates.X, screenCoordinates.Y));
        }
    }
}
