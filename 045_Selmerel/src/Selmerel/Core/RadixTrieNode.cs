using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selmerel.Core
{
	/// <summary>
	/// Node of a radix trie: each edge holds a key fragment, and a node's full key is its
	/// ancestors' fragments joined.
	/// </summary>
	class RadixTrieNode<T>
	{
		private List<RadixTrieNode<T>> _children = null;
		private List<T> _items = new List<T>();

		internal RadixTrieNode(string key)
		{
			// A null key marks the root, which holds an empty fragment.
			if (key == null)
			{
				key = string.Empty;
				IsRoot = true;
			}
			Key = key;
		}

		public string Key { get; set; }

		public List<RadixTrieNode<T>> Children => _children ?? (_children = new List<RadixTrieNode<T>>());
		public RadixTrieNode<T> Parent { get; set; }
		public List<T> Items => _items ?? (_items = new List<T>());
		/// <summary>
		/// Walks up to the root on every call, so the cost grows with depth.
		/// </summary>
		public string FullKey => Parent?.FullKey + Key;

		public IEnumerable<T> Values => Items;

		public IEnumerable<T> ValuesDeep
		{
			get
			{
				if (_children != null)
				{
					return Items.Concat(Children.SelectMany(item => item.ValuesDeep));
				}
				else
				{
					// Returns the shared EmptyList when items were never created; callers must not
					// modify it.
					var result = _items ?? RadixTrieNode<T>.EmptyList;
					return result;
				}
			}
		}

		public int ItemCount => _items?.Count ?? 0;
		public int ChildCount => _children?.Count ?? 0;
		public int ValueCount => ItemCount +
								(_children == null 
									? 0
									: _children.Sum(item => item.ValueCount));

		/// <summary>
		/// Counts nodes holding at least one item, i.e. distinct stored keys.
		/// </summary>
		public int KeyCount => (_children == null ? 0 : _children.Sum(item => item.KeyCount))
							   + (ItemCount > 0 ? 1 : 0);

		public static readonly List<T> EmptyList = new List<T>();

		private bool IsRoot { get; }

		public string Print()
		{
			var sb = new StringBuilder();
			Print(sb, 0);
			return sb.ToString();
		}

		private void Print(StringBuilder sb, int depth)
		{
			string indentation = new string(' ', depth);

			if (IsRoot)
			{
				sb.AppendLine("Root");
			}
			else
			{
				sb.AppendLine(indentation + ToString());
			}

			foreach (var item in Children)
			{
				item.Print(sb, depth + 1);
			}
		}

		public override string ToString()
		{
			return $"Key={Key}, FullKey={FullKey} Children={Children.Count}, Items={Items.Count}";
		}

		public IEnumerable<RadixTrieNode<T>> NodesDeep
		{
			get
			{
				if (ItemCount != 0)
				{
					yield return this;
				}
				if (_children != null)
				{
					foreach (var child in Children.SelectMany(item => item.NodesDeep))
					{
						yield return child;
					}
				}
			}
		}

		public bool IsEmpty()
		{
			return ChildCount == 0 && ItemCount == 0;
		}

		public void Add(string key, T value, RadixContext context)
		{
			GetOrAddkey(key, 0, context).Items.Add(value);
		}

		public void Add(string key, T[] values, RadixContext context)
		{
			GetOrAddkey(key, 0, context).Items.AddRange(values);
		}

		private RadixTrieNode<T> GetOrAddkey(string key, int startAt, RadixContext context)
		{
			//Stop the madness if end of key reached
			if (key.Length == startAt + 1 && Key.Length + startAt == key.Length)
			{
				return this;
			}

			// The root has no fragment, so nothing of the key is consumed there.
			var matchingChars = IsRoot ? 0 : GetMatchingCharCount(Key, key, startAt, context);

			if (!IsRoot && matchingChars + startAt == key.Length && Key.Length == matchingChars + startAt)
			{
				return this;
			}
			if (matchingChars == Key.Length || IsRoot)
			{
				var match = Children.FirstOrDefault(
					item => AnyCharsMatch(item.Key, key, context, matchingChars + startAt));
				if (match != null)
				{
					return match.GetOrAddkey(key, startAt + matchingChars, context);
				}
				else
				{
					// Creates a leaf for the rest of the key; nodes are not sorted until Sort is
					// called.
					var newNode = new RadixTrieNode<T>(matchingChars + startAt == 0 ? key : key.Substring(matchingChars + startAt));
					AddChild(newNode);
					return newNode;
				}
			}
			else
			{
				// Splits this node: the shared prefix becomes a new parent and this keeps the
				// remainder, e.g. "test" with "team" gives "te" over "st" and "am".
				var commonNode = new RadixTrieNode<T>(Key.Substring(0, matchingChars));
				// Parent must exist, so a split never happens at the root.
				Parent.Children.Remove(this);
				Parent.AddChild(commonNode);
				//Keep the right side
				Key = Key.Substring(matchingChars);
				commonNode.AddChild(this);

				// The new key ends exactly at the split point, so the common node holds it.
				if (context.IsMatch(commonNode.Key, key.Substring(startAt)))
				{
					return commonNode;
				}

				var newNode = new RadixTrieNode<T>(key.Substring(startAt + matchingChars));
				commonNode.AddChild(newNode);
				return newNode;
			}
		}

		internal void AddChild(RadixTrieNode<T> node)
		{
			node.Parent = this;
			Children.Add(node);
		}

		private static bool AnyCharsMatch(string str1, string str2, RadixContext context, int str2Start = 0)
		{
			// Only the first position decides whether the fragment matches.
			return str1.Length > 0 && str2Start < str2.Length && context.IsMatch(str1[0], str2[str2Start]);
		}

		private static int GetMatchingCharCount(string str1, string str2, int str2StartAt, RadixContext context)
		{

			for (var i = 0; i < str1.Length; i++)
			{

				if (i + str2StartAt >= str2.Length)
				{
					return i;
				}

				if (!context.IsMatch(str1[i], str2[i + str2StartAt]))
				{
					return i;
				}
			}
			return str1.Length;
		}

		internal IEnumerable<string> GetKeys(string prefix, RadixContext context)
		{
			var newPrefix = prefix + Key;

			if (ItemCount > 0)
			{
				yield return newPrefix;
			}

			if (ChildCount == 0) yield break;

			foreach (var child in Children.SelectMany(item => item.GetKeys(newPrefix, context)))
			{
				yield return child;
			}
		}

		internal IEnumerable<KeyValuePair<string, T>> GetKeyValuesPartial(
			string prefix, RadixContext context)
		{
			var newPrefix = prefix + Key;

			if (ItemCount > 0)
			{
				foreach (var item in Items)
				{
					yield return new KeyValuePair<string, T>(newPrefix, item);
				}
			}

			if (ChildCount == 0) yield break;

			foreach (var child in Children.SelectMany(item => item.GetKeyValuesPartial(newPrefix, context)))
			{
				yield return child;
			}
		}

		public RadixTrieNode<T> Prefix(string key, RadixContext context, int startAt = 0)
		{
			if (ChildCount == 0)
			{
				// An empty root returns null instead of itself.
				return IsRoot ? null : this;
			}
			var match = Children.FirstOrDefault(item => AnyCharsMatch(item.Key, key, context, startAt));
			// Returns the deepest node reached, and still returns the match when a deeper step
			// gives null.
			return match?.Prefix(key, context, match.Key.Length + startAt) ?? match;
		}

		public RadixTrieNode<T> Find(string key, RadixContext context, int startAt = 0)
		{
			// A key ending at this position returns this node even if it holds no items.
			if (key.Length == startAt)
			{
				return this;
			}
			if (ChildCount == 0)
			{
				return null;
			}
			var match = Children.FirstOrDefault(item => AnyCharsMatch(item.Key, key, context, startAt));
			return match?.Find(key, context, match.Key.Length + startAt);
		}

		public bool Remove(string key, RadixContext context)
		{
			var node = Find(key, context);
			return node != null && node.Remove();
		}

		public bool Remove()
		{
			if (IsRoot)
			{
				// The root cannot be removed.
				throw new InvalidOperationException();
			}
			var result = false;
			if (ItemCount > 0)
			{
				Items.Clear();
				result = true;
			}
			if (ChildCount == 0)
			{
				Parent.Children.Remove(this);
			}
			// Empty ancestors are removed upward; otherwise the parent may merge with its one
			// remaining child.
			if (Parent.ChildCount == 0 && Parent.ItemCount == 0 && !Parent.IsRoot)
			{
				Parent.Remove();
			}
			else
			{
				Parent.MergeWithChildIfNeeded();
			}
			return result;
		}

		private void MergeWithChildIfNeeded()
		{
			if (IsRoot)
			{
				return;
			}
			// Only a node without items and with a single child is merged, to keep the trie
			// compact.
			if (ChildCount != 1)
			{
				return;
			}
			if (ItemCount > 0)
			{
				return;
			}
			var child = _children[0];
			Key = Key + child.Key;
			_children = child._children;
			if (ChildCount > 0)
			{
				foreach (var item in Children)
				{
					item.Parent = this;
				}
			}
			// The child's items move up, and the child node is dropped.
			_items = child._items;
		}

		internal void Sort(RadixContext context)
		{
			if (ChildCount == 0)
			{
				return;
			}
			foreach (var item in Children)
			{
				item.Sort(context);
			}
			// Children are sorted after their own subtrees, by the context's comparer.
			Children.Sort((a, b) => context.Comparer.Compare(a.Key, b.Key));
		}
	}

	class RadixContext
	{
		private readonly bool IsCaseSensitive;
		internal StringComparer Comparer;
		public RadixContext(bool isCaseSensitive)
		{
			IsCaseSensitive = isCaseSensitive;
			Comparer = isCaseSensitive
				? JaldaLinContext.Comparers.CaseSensitiveComparer
				: JaldaLinContext.Comparers.CaseInsensitiveComparer;
		}

		internal bool IsMatch(string str1, string str2)
		{
			return Comparer.Compare(str1, str2) == 0;
		}

		internal bool IsMatch(char c1, char c2)
		{
			// Case-insensitive matching compares characters by upper case under the current
			// culture.
			var c1Upper = IsCaseSensitive ? c1 : Char.ToUpper(c1);
			var c2Upper = IsCaseSensitive ? c2 : Char.ToUpper(c2);
			return c1Upper == c2Upper;
		}
	}
}
