/*
 * Rewrites a dataflow document by resolving its in-database joins one at a time. Process rebuilds
 * the chain on every round, because each resolution changes actions and maps. It checks each chain
 * item with GetResolvableJoin and hands the first match to a tree or relational resolver before
 * starting again. TablesProcessed is shared by all rounds and passed to the tree resolver, and it
 * records which database sources have already fed a join.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    internal class ResolveJoinDocumentProcessorImp
    {
        private readonly DataflowDocument Document;
        private readonly Job Job;
        private DataflowChain Chain;
        internal Dictionary<string, JoinPropertiesArm> TablesProcessed = new Dictionary<string, JoinPropertiesArm>();
        
        public ResolveJoinDocumentProcessorImp(DataflowDocument document, Job job)
        {
            Job = job;
            Document = document;
        }

        public void Process()
        {
            bool foundResolvableJoin;
            do
            {
                // The loop ends when the document reports no resolvable joins or when a full pass
                // over the chain finds none.
                if (!Document.HasResolvableJoins)
                {
                    break;
                }

                var builder = new DataflowChainBuilder(Document, Job);
                foundResolvableJoin = false;
                Chain = builder.Build(false);
                foreach (var item in Chain.AllItems)
                {
                    var configuration = GetResolvableJoin(item);
                    if (configuration == null)
                    {
                        continue;
                    }

                    ResolveJoin(configuration);
                    foundResolvableJoin = true;
                    // Only one join is resolved per chain, because after the rewrite the chain no
                    // longer matches the document.
                    break;
                }
            } while (foundResolvableJoin);
        }

        private void ResolveJoin(JoinProperties properties)
        {
            JoinResolverBase resolver;

            // Tree joins need the tables recorded so far, and every other join goes to the
            // relational resolver.
            if (properties.Join is DataflowItemDataTreeJoin)
            {
                resolver = new TreeJoinResolver(Document, TablesProcessed);
            }
            else
            {
                resolver = new RelationalJoinResolver(Document);
            }

            resolver.Resolve(properties);
        }

        private JoinProperties GetResolvableJoin(DataflowChainItemBase chainItem)
        {
            // Items that are not joins, or joins not set to run in the database, return null and
            // are skipped.
            if (!(chainItem.Action.ItemData is DataflowItemDataJoinBase join))
            {
                return null;
            }

            if (!join.JoinInDatabase)
            {
                return null;
            }
            
            // The first verifier message for the join becomes the exception text.
            var verifier = new DataflowVerifier(chainItem);
            verifier.Verify(join.Name);
            if (verifier.Messages.ContainsKey(join.Name) && verifier.Messages[join.Name].Count > 0)
            {
                throw new TransferException($"{join.Name} : {verifier.Messages[join.Name][0].Message}.");
            }
            
            var leftAction = Document.Actions[join.LeftAnchor.NonDefaultTopMetaName];
            var rightAction = Document.Actions[join.RightAnchor.NonDefaultTopMetaName];
            // A set processor feeding this join may have at most one following set processor; more
            // than one stops the run with a localized error.
            foreach(var item in chainItem.PrecedingSetProcessors)
            {
                if(item.FollowingSetProcessors.Count > 1)
                {
                    throw new TransferException(string.Format(Localizable.Messages.OneOfTheInputsToDatabaseJoinP0HasMultipleTargets_InputsToADatabaseJoinCannotBeMappedToOtherTargets.Text, 
                            join.Name));
                }
            }

            var properties = new JoinProperties(Document)
            {
                Join = join
            };

            var leftSourceData = (DataflowItemDataWithLayout)leftAction.ItemData;
            var rightSourceData = (DataflowItemDataWithLayout)rightAction.ItemData;

            properties.Left.Db = leftSourceData;
            properties.Right.Db = rightSourceData;

            // An input without IHasDbInfo is read as a tree join; the left side throws on the cast
            // otherwise, while the right side may end up null.
            var leftDbInfo = leftSourceData is IHasDbInfo leftSql? leftSql.DbInfo : ((DataflowItemDataTreeJoin)leftSourceData).DbInfo;
            var rightDbInfo = (rightSourceData as IHasDbInfo)?.DbInfo
                              ?? (rightSourceData as DataflowItemDataTreeJoin)?.DbInfo;

            // Both inputs must share the same connection detail, compared ignoring case, and each
            // input's provider must support pushdown.
            if (!string.Equals( leftDbInfo.GetDetail(true),  rightDbInfo?.GetDetail(true), StringComparison.CurrentCultureIgnoreCase))
            {
                throw new TransferException($"{join.Name} : Database connection information is different between join inputs. Database join works only on data within the same database.", join.Name);
            }

            if (leftDbInfo.GetProvider().PushdownInfo == DbProviderPushdownInfo.Null)
            {
                throw new TransferException($"{leftSourceData.Name} : In-Database join is not supported for provider {leftDbInfo.GetProvider().Name}");
            }
            
            if (rightDbInfo?.GetProvider().PushdownInfo == DbProviderPushdownInfo.Null)
            {
                throw new TransferException($"{rightSourceData.Name} : In-Database join is not supported for provider {rightDbInfo.GetProvider().Name}");
            }

            properties.Join = join;

            if (leftSourceData is DataflowItemDataSourceDatabase)
            {
                // Dictionary.Add throws if an earlier join already recorded a source with this
                // name.
                TablesProcessed.Add(leftSourceData.Name, properties.Left);
            }

            if (rightSourceData is DataflowItemDataSourceDatabase)
            {
                TablesProcessed.Add(rightSourceData.Name, properties.Right);
            }
            
            return properties;
        }
    }
}
