using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class AnchorManager
    {
        private readonly RecordMapperBase Mapper;
        private readonly DestinationPathTree PathTree;

        public AnchorManager(RecordMapperBase mapper)
        {
            Mapper = mapper;

            // Verify the mappers before creating the path tree
            // In case of Documents the Mapper Paths may not be available until the Mappers are verified
            // Otherwise the tree may not be correctly initialized
            VerifyMappers(mapper);

            PathTree = new DestinationPathTree(Mapper);
            UpdateAll();
        }

        private static void VerifyMappers(RecordMapperBase mapper)
        {
            var context = new MapperVerificationContext(mapper);
            // Only the first mapping set is verified here, and mappers already verified are
            // skipped.
            var mappers = mapper.MappingSets[0].FieldMappers;

            for (var i = 0; i < mappers.Count; i++)
            {
                if (mappers[i].VerificationStatus == VerificationStatus.NotVerified)
                {
                    FieldMapperBase.VerifyMapper(context, mappers[i], i, ContextType.Mapper);
                }
            }
        }

        public void UpdateAnchor(FieldMapperBase modifiedMapper)
        {
            if (!modifiedMapper.DestinationPath.IsValid(Mapper.DestinationPath.Meta))
            {
                // don't update anchor for invalid mappers
                return;
            }

            if (modifiedMapper.DestinationPath.Status != ObjectPath.ValidationStatus.Valid)
            {
                return;
            }

            // User-defined anchors are recorded before the path update below, so that update sees
            // them and drops any automatic anchor for the same destination.
            if (modifiedMapper is Anchor anchor && !anchor.IsAutoDetermined)
            {  
                Mapper.UserDefinedAnchors.Add(anchor);
            }

            // this will cover the case for all expression, scripts and direct mappings, since they return at most one element
            UpdateAnchor(modifiedMapper.DestinationPath);
        }

        // this will involve some redundant work, like sort, but is only used during layout changes,
        // so shiould not be a problem
        public void UpdateAll()
        {
            PathTree.UpdateAll();
            // Auto anchors are rebuilt from scratch; user-defined anchors are kept.
            Mapper.AutoAnchors.Clear();

            foreach (var path in PathTree.DestinationPaths)
            {
                UpdateAnchor(path);
            }
        }

        public void UpdateAnchor(ObjectPath destinationPath)
        {
            try
            {
                var destinationPathString = destinationPath.ToString();

                // user-defined anchor overrides auto-determined anchor
                if (Mapper.UserDefinedAnchors.Contains(destinationPathString))
                {
                    // if an auto-determined anchor exists, remove it
                    if (Mapper.AutoAnchors.Contains(destinationPathString))
                    {
                        Mapper.AutoAnchors.RemoveForDestination(destinationPathString);
                    }

                    return;
                }

                // The anchor belongs to the parent collection path, so the last element is
                // dropped: a path a/b/c anchors at a/b.
                var pathWithoutLastElement = destinationPath.GetPathWithoutElement();

                PathTree.UpdateDestination(pathWithoutLastElement);
                
                var mappers = PathTree.GetMappersForDestination(
                    pathWithoutLastElement);

                var autoAnchor = TreeMapObject.ComputeAnchor(Mapper, mappers);

                if (autoAnchor != null)
                {
                    // The arguments follow the (source, destination, isAutoDetermined)
                    // constructor, so the computed anchor path is the source and the parent path
                    // is the destination.
                    var anchor = new Anchor(autoAnchor.ToString(), pathWithoutLastElement.ToString(), true);
                    // Removing any existing auto anchor first keeps at most one per destination.
                    if (Mapper.AutoAnchors.Contains(pathWithoutLastElement.ToString()))
                    {
                        Mapper.AutoAnchors.RemoveForDestination(pathWithoutLastElement.ToString());
                    }

                    Mapper.AutoAnchors.Add(anchor);    
                }
            }
            catch (CPException ex)
            {
                // Path errors are rethrown as TransferException, with the original exception kept
                // as the inner exception.
                throw new TransferException(ex.Message, ex);
            }
        }
    }
}
