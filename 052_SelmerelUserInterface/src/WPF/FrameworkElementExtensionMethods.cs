/*
 * Searches the WPF visual tree from a starting element for elements of a given type, either
 * downward or upward. The downward searches go depth first through VisualTreeHelper children in
 * index order and never return the starting element itself. The upward search can return the
 * starting element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.UserInterface.WPF;

public static class FrameworkElementExtensionMethods
{
    /// <summary>
    /// Lazily yields every match in depth-first pre-order and keeps searching below a match, so
    /// nested elements of the same type are returned too; a null start yields nothing.
    /// </summary>
    public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
    {
        if (depObj != null)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T)
                {
                    yield return (T)child;
                }

                foreach (T childOfChild in FindVisualChildren<T>(child))
                {
                    yield return childOfChild;
                }
            }
        }

    }

    /// <summary>
    /// Returns the element itself when it already is a T, otherwise the nearest ancestor that is,
    /// or null once the root has been passed.
    /// </summary>
    public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
    {
        //walk up the tree until an item of the type we're looking for is reached
        while (child != null && !(child is T))
        {
            child = VisualTreeHelper.GetParent(child);
        }

        return child as T;
    }

    /// <summary>
    /// Returns the first match in depth-first order. For a Grid holding a Border that contains
    /// Button1, followed by Button2, a search for Button returns Button1, because the Border
    /// subtree is searched before Button2. Returns null for a null start or when nothing matches.
    /// </summary>
    public static T FindFirstVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
    {
        if(depObj != null)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if(child != null && child is T dependencyObject)
                {
                    return dependencyObject;
                }

                T childOfChild = FindFirstVisualChild<T>(child);
                if(childOfChild != null)
                {
                    return childOfChild;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Runs the same search as FindFirstVisualChild, but the parent goes straight to
    /// VisualTreeHelper, so it must not be null.
    /// </summary>
    public static childItem GetVisualChild<childItem>(this DependencyObject parent) where childItem : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);

            if (child != null && child is childItem item)
                return item;

            childItem childOfChild = GetVisualChild<childItem>(child);

            if (childOfChild != null)
                return childOfChild;
        }

        return null;
    }

}
