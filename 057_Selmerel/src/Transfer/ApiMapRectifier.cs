/*
 * Rewrites the maps of every dataflow document in a project so they no longer pass through a REST
 * item's Input or Output node. Rectify starts the ProjectVisitor walk. OnDocumentVisit skips other
 * document types, marks the document's first REST request action as a transformation, and rebuilds
 * each map through Modify. Modify uses IsRestRequest and IsRestResponse to decide which endpoints
 * to strip. DocumentModified writes the changed document back to the given path.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer
{
    public class ApiMapRectifier : ProjectVisitor
    {
        public ApiMapRectifier(Project project) : base(project)
        {
        }

        public void Rectify()
        {
            Visit();
        }

        /// <summary>
        /// Returns false for anything that is not an RDataflowDocument, and true for every one that
        /// is, after its maps are rebuilt.
        /// </summary>
        protected override bool OnDocumentVisit(FlowDocument document, ProjectItemFile projectItem)
        {
            if(document is not RDataflowDocument rdf)
            {
                return false;
            }

            // Only the first REST request action found changes role; any others keep theirs.
            var restRequest = rdf.Actions.Select(a => a.ItemData).OfType<DataflowItemDataRestRequest>().FirstOrDefault();
            if (restRequest != null)
            {
                restRequest.ActionRole = FlowActionRole.Transformation;
            }
            
            // New maps are collected in a separate list so rdf.Maps is not altered while it is
            // being enumerated; clearing and refilling keeps the same list object.
            var maps = new FlowDocumentMapList();
            foreach (var map in rdf.Maps)
            {
                var modifiedMap = Modify(rdf, map);
                maps.Add(modifiedMap);
            }
            rdf.Maps.Clear();
            rdf.Maps.AddRange(maps);

            return true;
        }
        
        private FlowDocumentItemMap Modify(RDataflowDocument document, FlowDocumentItemMap map)
        {
            var start = map.Start;
            var end = map.End;

            if (IsRestRequest(document, start) || IsRestResponse(document, start))
            {
                start = RemoveInputOutputNode(start);
            }
            
            if (IsRestRequest(document, end) || IsRestResponse(document, end))
            {
                end = RemoveInputOutputNode(end);
            }

            // Every map is rebuilt as a data map, whatever type it had before.
            return new FlowDocumentItemMap(start, end, MapType.Data);
        }

        /// <summary>
        /// A path with nodes [Req, Input, Body] comes back with nodes [Req, Body]. Paths with fewer
        /// than two nodes, or whose second node is neither Input nor Output, are only re-rendered
        /// through ObjectPath.
        /// </summary>
        private string RemoveInputOutputNode(string startPath)
        {
            var op = new ObjectPath(startPath);

            if (op.Nodes.Count < 2)
            {
                return op.ToString();
            }

            var secondNode = op.Nodes.GetAt(1).Name;

            if (secondNode != "Input" && secondNode != "Output")
            {
                return op.ToString();
            }

            op.Nodes.RemoveAt(1);
            return op.ToString();
        }

        private bool IsRestRequest(RDataflowDocument document, string path)
        {
            // Compares the name of the document's input item with the first node of the path, not
            // the action type.
            var restRequestName = document.GetInputItem().Name;

            var name = new ObjectPath(path).FirstNode.Name;

            return restRequestName == name;
        }

        private bool IsRestResponse(RDataflowDocument document, string path)
        {
            string itemName = new ObjectPath(path).FirstNode.Name;

            foreach (FlowDocumentItemAction action in document.Actions)
            {
                if (action.ItemData is DataflowItemDataRestResponse && action.ItemData.Name == itemName)
                {
                    return true;
                }
            }
            
            return false;
        }

        protected override void DocumentModified(FlowDocument document, string filePath) => 
            document.Save(filePath);
    }
}
