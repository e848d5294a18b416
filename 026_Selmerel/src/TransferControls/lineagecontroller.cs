/*
 * A back-and-forward history of item paths, kept in two stacks like a browser's. GetGraph moves to
 * a new path: it clears the forward stack and pushes the current path onto the back stack.
 * GetPrevious and GetNext move the current path between the stacks. For example, after
 * GetGraph("A") and GetGraph("B"), Previous holds A and the current path is B. GetPrevious then
 * makes A current and puts B on Next. A later GetGraph("C") clears Next, pushes A onto Previous
 * and makes C current. Every path is looked up through GetOrLoad, which returns LineageManager's
 * GetGraph(false) whatever the path is.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class LineageController
    {
        protected string LineagePath { get; private set; }
        public string CurrentPath { get; private set; }

        public bool HasNextItems
        {
            get { return NextItems.Count > 0; }
        }

        public bool HasPreviousItems
        {
            get { return PreviousItems.Count > 0; }
        }

        public Stack<string> PreviousItems
        {
            get { return _PreviousItems; }
        }
        public Stack<string> NextItems
        {
            get { return _NextItems; }
        }

        public LineageGraph GetGraph(string itemPath)
        {
            string graphPath = itemPath;
            LineageGraph graph = GetOrLoad(graphPath);

            // Asking again for the current path leaves both stacks unchanged.
            if (CurrentPath != graphPath)
            {
                NextItems.Clear();
                if (CurrentPath != null)
                    PreviousItems.Push(CurrentPath);
            }

            CurrentPath = graphPath;

            return graph;
        }

        public LineageGraph GetPrevious()
        {
            if (!HasPreviousItems)
                return null;

            string graphPath = PreviousItems.Pop();
            LineageGraph graph = GetOrLoad(graphPath);

            if (CurrentPath != null)
                NextItems.Push(CurrentPath);

            CurrentPath = graphPath;
            return graph;
        }

        private readonly Stack<string> _NextItems = new Stack<string>();
        private readonly Stack<string> _PreviousItems = new Stack<string>();

        /// <summary>
        /// The graphPath argument is not used; this always returns the graph from LineageManager
        /// with false passed.
        /// </summary>
        private LineageGraph GetOrLoad(string graphPath)
        {
            return LineageManager.Instance.GetGraph(false);
        }

        public LineageGraph GetNext()
        {
            if (!HasNextItems)
                return null;

            string graphPath = NextItems.Pop();
            LineageGraph graph = GetOrLoad(graphPath);

            if (CurrentPath != null)
                PreviousItems.Push(CurrentPath);

            CurrentPath = graphPath;
            return graph;
        }

        private LineageCache Cache { get; set; }

        /// <summary>
        /// With a project open, LineagePath is built from the project's folder and its file name
        /// without the extension, plus ".Lineage". With no project open, LineagePath stays null.
        /// </summary>
        public LineageController()
        {
            if (!string.IsNullOrEmpty(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject))
                LineagePath = FilePath.Combine(FilePath.GetDirectoryName(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject), FilePath.GetFileNameWithoutExtension(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject) + ".Lineage");

            Cache = new LineageCache();
        }

        public LineageController(string lineageFilePath) 
        {
            LineagePath = lineageFilePath;
            Cache = new LineageCache();
        }
    }
}
