/*
 * Tree helpers for MAUI elements. They search the logical tree by AutomationId, type or StyleId,
 * detach a view from its layout, and compute an element's offset relative to the enclosing page
 * content. GetLocationOnPage is also what ViewSearchHelper uses for hit-testing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public static class UIUtils
{
    public static IEnumerable<Element> Find(Element element, string automationId)
    {
        bool isMatch = false;
        // An empty or null automationId matches any element that has a non-empty AutomationId;
        // otherwise the match must be exact.
        if (string.IsNullOrEmpty(automationId))
        {
            isMatch = !string.IsNullOrEmpty(element.AutomationId);
        }
        else
        {
            isMatch = automationId.Equals(element.AutomationId);
        }
        
        if (isMatch)
        {
            yield return element;
        }
        
        foreach (var child in element.LogicalChildren)
        {
            // This enumeration is lazy and only runs in the loop below. A ListView's header,
            // footer and matching cells are therefore yielded before the ListView itself and its
            // subtree.
            var children = Find(child, automationId);
            
            var formsListView = child as ListView;
            if (formsListView != null)
            {
                var header = formsListView.Header as Element;
                // Header, footer and cells use plain equality, not the empty-id rule above.
                if (header != null && header.AutomationId == automationId)
                {
                    yield return header;
                }
                
                var footer = formsListView.Footer as Element;
                if (footer != null && footer.AutomationId == automationId)
                {
                    yield return footer;
                }
                
                var cells = formsListView.TemplatedItems.Where(item => item.AutomationId == automationId);
                foreach (var cell in cells)
                {
                    yield return cell;
                }
            }
            
            foreach (var grandChild in children)
            {
                yield return grandChild;
            }
        }
    }
    
    /// <summary>
    /// Yields descendants only, never the element itself, in depth-first pre-order.
    /// </summary>
    public static IEnumerable<T> Find<T>(this Element element)
    {
        foreach (var child in element.LogicalChildren)
        {
            if (child is T item)
            {
                yield return item;
            }
            
            var grandChildren = Find<T>(child);
            foreach (var grandChild in grandChildren)
            {
                yield return grandChild;
            }
        }
    }

    public static void RemoveFromParent(this View view)
    {
        // A null parent returns quietly, but a parent that is not a Layout makes this cast throw.
        var parent = (Layout)view.Parent;

        if (parent == null)
        {
            return;
        }

        // Only these three layouts are handled; any other layout breaks into the debugger and
        // leaves the view attached.
        switch (parent)
        {
            case StackLayout stackLayout:
                stackLayout.Children.Remove(view);
                break;
            case AbsoluteLayout absoluteLayout:
                absoluteLayout.Children.Remove(view);
                break;
            case Grid grid:
                grid.Children.Remove(view);
                break;
            default:
                Debugger.Break();
                break;
        }
    }

    /// <summary>
    /// Walks up the parent chain, adding each element's position plus translation and subtracting
    /// scroll offsets. It stops at SelmerelPageContent or at the element whose StyleId matches,
    /// whose own offset is excluded. Example: a button at Y=300 inside a ScrollView at Y=0 scrolled
    /// by 50 gives top 250.
    /// </summary>
    public static Point GetLocationOnPage(Element element, string styleId = null)
    {
        double left = 0;
        double top = 0;
        
        while (element != null && !(element is SelmerelPageContent) && 
               !(styleId != null && element.StyleId != null && styleId.Equals(element.StyleId)))
        {
            if (element is VisualElement visualElement)
            {
                left += visualElement.X + visualElement.TranslationX;
                top += visualElement.Y + visualElement.TranslationY;
            }

            if (element is ScrollView scrollView)
            {
                left -= scrollView.ScrollX;
                top -= scrollView.ScrollY;
            }
            
            element = element.Parent;
        }

        return new Point(left, top);
    }
    
    
    /// <summary>
    /// Returns the nearest ancestor of type T, never the element itself. Gives null for a null
    /// element or when no such ancestor exists.
    /// </summary>
    public static T GetSuperParent<T>(this Element element) where T : Element
    {
        while (element?.Parent != null)
        {
            if (element.Parent is T parent)
            {
                return parent;
            }
            
            element = element.Parent;
        }
        
        return null;
    }

    
    /// <summary>
    /// Depth-first pre-order; the first match wins and the element itself is checked first. styleId
    /// must not be null, since Equals is called on it.
    /// </summary>
    public static Element FindChild(Element element, string styleId)
    {
        if (styleId.Equals(element.StyleId))
        {
            return element;
        }
        
        foreach (var child in element.LogicalChildren)
        {
            Element result = FindChild(child, styleId);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }
    
    public static void DebugColor(this View view, Color color)
    {
        // Keeps the hue but scales alpha to 35%; opaque red becomes red with alpha 0.35.
        view.BackgroundColor = color.MultiplyAlpha(0.35f);
    }
}
