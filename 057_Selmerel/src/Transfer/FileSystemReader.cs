/*
 * Lists file system entries from one or more directories and hands them out one record per entry.
 * The constructor splits the path into directories. Open lists each directory, using the cloud
 * provider for cloud paths or cloud deployments and the local file system otherwise. Every entry
 * goes through Add into a blocking collection. Open marks the collection complete once listing
 * returns or throws, so ReadNextRecord's blocking Take ends with null after the last item instead
 * of waiting forever.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class FileSystemReader : BaseReader
	{
		private readonly bool _ShowDirectories;
		private readonly string[] _Directories;
		private readonly BlockingCollection<FSItem> Items = new();
		/// <summary>
		/// Directories may be separated by ';' or ','; with empty entries removed, "C:\a;;D:\b"
		/// yields two directories.
		/// </summary>
		private static readonly char[] separator = new[] { ';', ',' };

		public FileSystemReader(IFlowRuntimeContext context, DataflowItemDataSourceFileSystem fileSystem, string directory = null, bool showDirectories = false)
		{
			FileSystem = fileSystem;
			// An explicit directory wins; otherwise the source path is used with context
			// parameters resolved, or as it stands when there is no context.
			var filePath = directory ?? context?.ResolveParameters(FileSystem.FilePathResolved.UncPath) ?? FileSystem.FilePathResolved.UncPath;
			_Directories = filePath.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			Context = context;
			_ShowDirectories = showDirectories;
		}

		private DataflowItemDataSourceFileSystem FileSystem { get; }

		private void PopulateLocalFileSystemList(string directory)
		{
			try
			{
				var option = FileSystem.SearchInSubdirectories ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly;

				// A blank filter lists everything; entries found here still pass through Add,
				// which drops directories unless they are shown.
				FilePath.GetFileInfos(directory, string.IsNullOrWhiteSpace(FileSystem.Filter) ? "*.*" : FileSystem.Filter, option).ForEach(Add);
				if (_ShowDirectories)
				{
					FilePath.GetDirectoryInfos(directory, string.IsNullOrWhiteSpace(FileSystem.Filter) ? "*.*" : FileSystem.Filter, option).ForEach(Add);
				}

				_IsOpen = true;
			}
			catch (Exception e)
			{
				// Any listing failure is rethrown with the directory that failed.
				throw new TransferException(string.Format(Messages.CannotAccessP0_P1.Text, directory, e.Message), e, Name);
			}
		}

		private void Add(FSItem item)
		{
			try
			{
				if (item.IsDirectory && !_ShowDirectories)
				{
					return;
				}

				// Passing the cancellation token lets a cancelled run stop adding items.
				Items.Add(item, Context.CancellationToken);
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown so listing stops; any other error only drops this item
				// after being raised.
				throw;
			}
			catch (Exception e)
			{
				RaiseUnhandledException(e);
			}
		}

		public override void Open()
		{
			try
			{
				ParallelForEach(_Directories, PopulateLists, 5);
			}
			finally
			{
				// Completing in finally, even when listing throws, lets readers finish instead of
				// blocking in Take.
				Items.CompleteAdding();
			}

			_IsOpen = true;
		}

		private void PopulateLists(string directory)
		{
			var uri = new UriPath(directory);

			// Cloud listing is used for the cloud protocol or whenever the deployment is
			// cloud-based, whatever the path's protocol.
			if (uri.Protocol == UriPath.STR_Prot_Cp || JaldaLinContext.IsCloudDeployment)
			{
				PopulateCloudFileSystemList(uri, directory);
				return;
			}

			PopulateLocalFileSystemList(directory);
		}

		private void PopulateCloudFileSystemList(UriPath uri, string directory)
		{
			ValidateCloudPath(uri, directory);
			var info = CloudPath.GetWebInfo(directory, Context.DocumentContext, true);
			var provider = info.GetProvider();

			// Node 0 is the connection name, so it is left out; nodes ["conn", "a", "b"] give
			// "a/b".
			var path = uri.Nodes.ToDelimitedString("/", startAt: 1);
			var options = new ListOptions(path, string.IsNullOrEmpty(FileSystem.Filter) ? "*" : FileSystem.Filter)
			{
				Recursive = FileSystem.SearchInSubdirectories
			};

			using var conn = provider.CreateConnection(info);

			// The provider's own recursive listing and the walk into each folder find nested items
			// more than once, so each item is kept once.
			var fsItems = FileSystem.SearchInSubdirectories
				? TraverseFolderWithSubdirectories(provider, conn, path).DistinctBy(item => item.FullName)
				: provider.GetList(conn, options);

			var fileSystemItems = new List<FSItem>();
			var directoryItems = new List<FSItem>();

			// This loop drains the lazy sequence while the connection is still open; files are
			// then added before directories.
			foreach (var item in fsItems)
			{
				if (item.IsDirectory)
				{
					directoryItems.Add(item);
					continue;
				}

				fileSystemItems.Add(item);
			}

			fileSystemItems.ForEach(Add);
			directoryItems.ForEach(Add);
		}

		private IEnumerable<FSItem> TraverseFolderWithSubdirectories(IFSProvider provider, IFSConnection connection, string path)
		{
			var options = new ListOptions(path, string.IsNullOrEmpty(FileSystem.Filter) ? "*" : FileSystem.Filter)
			{
				Recursive = FileSystem.SearchInSubdirectories
			};

			// Only called with subdirectory search on, so Recursive is always true here.
			var fsItems = provider.GetList(connection, options);
			foreach (var item in fsItems)
			{
				if (item.IsDirectory)
				{
					var uri = new UriPath(item.FullName);
					var subfolder = uri.Nodes.ToDelimitedString(delimiter: "/", startAt: 1);

					// Each folder's contents are yielded before the folder itself.
					foreach (var subfolderItem in TraverseFolderWithSubdirectories(provider, connection, subfolder))
					{
						yield return subfolderItem;
					}
				}

				yield return item;
			}
		}

		private void ValidateCloudPath(UriPath uri, string directory)
		{
			if (Context?.DocumentContext == null)
			{
				throw new CPException(string.Format(Messages.FilePathP0UsesSharedCloudConnection_HoweverFileContextIsNull.Text, directory));
			}

			if (!CloudPath.IsCloudPath(uri.Path))
			{
				throw new CPException(string.Format(Messages.FilePathIsNotAValidCPPath.Text, directory));
			}

			// A cloud path needs a connection node plus at least one path node.
			if (uri.Nodes.Count < 2)
			{
				throw new CPException(string.Format(Messages.InvalidFilePathP0_FilePathsUsingCloudConnectionMustHaveTwoOrMoreNodes.Text, directory));
			}

			string connection = uri.Nodes[0];
			if (string.IsNullOrEmpty(connection))
			{
				throw new CPException(string.Format(Messages.InvalidFilePathP0_ConnectionCannotBeNull.Text, directory));
			}

			// The first node must name a connection known to the document context.
			if (!Context.DocumentContext.FileConnectionInfos.ContainsKey(connection))
			{
				throw new CPException(string.Format(Messages.ConnectionP0UsedInFilePathP1IsNotDefinedInTheProjectOrArchiveOrServer.Text, connection, directory));
			}
		}

		protected override void OnClose()
		{

		}

		protected override RecordObject ReadNextRecord()
		{
			try
			{
				// Take blocks until an item arrives or the collection is completed and empty; no
				// record is read before the reader is open.
				return _IsOpen ? FileInfoProcessor.CreateRecord(Items.Take()) : null;
			}
			catch (InvalidOperationException)
			{
				//can be thrown by blocking collection 
				//when Take is called after IsCompleted property is set.
				return null;
			}
			catch (OperationCanceledException)
			{
				//can be thrown by the blocking collection 
				//when the token is cancelled
				return null;
			}
			catch (Exception e)
			{
				// Other failures are rethrown carrying this reader's name.
				throw new TransferException(e.Message, e, Name);
			}
		}
	}
}
