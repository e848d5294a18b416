/*
 * Tracks the chain of shared items being processed in order to detect circular references. Callers
 * push an item by name or by relative path before descending into it, and Pop afterwards. Pushing
 * something already on the stack throws a CPException that shows the path. Items the provider
 * cannot resolve are ignored and not pushed, so Pop must pair only with pushes that actually added
 * an entry, because popping an empty stack throws.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class DependencyTracker
	{
        /// <summary>
        /// Has no provider, so its pushes never add anything.
        /// </summary>
        public static readonly DependencyTracker Null = new DependencyTracker();
        private readonly Stack<string> PathStack = new Stack<string>();

        private readonly ISharedItemsProvider Provider;
        /// <summary>
        /// Relative-path tracking works only when the provider also implements
        /// IAtlSharedItemsProvider; otherwise PushItemByRelativePath does nothing.
        /// </summary>
        private IAtlSharedItemsProvider AtlProvider => Provider as IAtlSharedItemsProvider;

        public DependencyTracker(ISharedItemsProvider provider = null)
        {
            Provider = provider;
        }

        public void PushItem(string name)
        {
            if (Provider == null || !Provider.TryGetValue(name, out var item) || item == null)
            {
                return;
            }

            // The stack holds pushed names, and the item's FilePath or ItemName matching one of
            // them counts as a cycle. For example, pushing "A", then "B", then "A" again reports
            // "A->B->A", because Reverse lists the stack from the bottom up.
            if (PathStack.Contains(item.FilePath) || PathStack.Contains(item.ItemName))
            {
                throw new CPException(string.Format(Messages.CircularDependencyFoundInScript.Text, 
                    item.ItemName, PathStack.Reverse().Concat(new [] { name }).ToDelimitedString("->")));
            }
            
            PathStack.Push(name);
        }
        
        public void PushItemByRelativePath(string relativePath)
        {
            if (AtlProvider == null || !AtlProvider.TryGetValueByRelativePath(relativePath, out var item) || item == null)
            {
                return;
            }

            if (PathStack.Contains(item.RelativeFilePath))
            {
                throw new CPException(string.Format(Messages.CircularDependencyFoundInScript.Text, 
                    item.RelativeFilePath, PathStack.Reverse().Concat(new [] { relativePath }).ToDelimitedString("->")));
            }
            
            PathStack.Push(relativePath);
        }

        public void Pop()
        {
            PathStack.Pop();
        }

        /// <summary>
        /// True while at least one item is being tracked.
        /// </summary>
        public bool HasItems => PathStack.Any();
	}
}
