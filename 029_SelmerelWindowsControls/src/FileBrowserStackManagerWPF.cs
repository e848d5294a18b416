/*
 * Keeps back and forward navigation history for a file browser, treating each path as a list of
 * separator-delimited segments. UpdateStack has to be called with every path the browser visits.
 * The top of BackStack is the current directory, and each new path is classed as a fresh start, a
 * step deeper, a switch to a sibling or a step up. Callers then take entries from ForwardStack
 * through GetForwardItemCount and GetForwardItem.
 */
using System.IO;

namespace Selmerel.WindowsControls;

public class FileBrowserStackManagerWPF
{
	public FileBrowserStackManagerWPF()
	{
		BackStack = [];
		ForwardStack = [];
	}
	readonly Stack<string> BackStack;
	readonly Stack<string> ForwardStack;
	
	string[] BackStackTokens => BackStack.Peek().Split(Path.DirectorySeparatorChar);
	string[] ForwardStackTokens => ForwardStack.Peek().Split(Path.DirectorySeparatorChar);
	string CurrentDirectory => BackStack.Peek();
	public void UpdateStack(string path)
	{
		if (BackStack.Count == 0)
		{
			BackStack.Push(path);
		}
		else if (AreDifferentConnections(path) || SkippedDirectory(path))
		{
			ResetAllStacks();
			BackStack.Push(path);
		}
		else if (IsMovingForwardInDirectory(path))
		{
			BackStack.Push(path);
			ResetForwardCacheIfSameLevel(path);
		}
		else if (!IsPathSameAsPrevious(path))
		{	
			// Reached when the new path is no deeper and still adjacent in depth: a sibling replaces
			// the current entry, otherwise it is treated as going back one level.
			string previous = BackStack.Pop();
			if (previous.Split(Path.DirectorySeparatorChar).Length == path.Split(Path.DirectorySeparatorChar).Length)
			{
				ForwardStack.Clear();
				BackStack.Push(path);
			}
			else
			{
				ForwardStack.Push(previous);
				// Going up from \a\b\c to \a\b moves \a\b\c onto ForwardStack. The pop already
				// left \a\b on top, so it is not pushed a second time.
				if (BackStack.Count == 0 || !IsPathSameAsPrevious(path))
					BackStack.Push(path);
			}
		}
	}

	public string? GetForwardItem()
	{
		return ForwardStack.Pop();
	}

	public int GetForwardItemCount()
	{
		return ForwardStack.Count();
	}

	void ResetAllStacks()
	{
		BackStack.Clear();
		ForwardStack.Clear();
	}

	bool SkippedDirectory(string path)
	{
		if (Math.Abs(path.Split(Path.DirectorySeparatorChar).Length - BackStackTokens.Length) > 1)
			return true;
		return false;
	}

	bool IsPathSameAsPrevious(string path)
	{
		return path.Equals(CurrentDirectory);
	}

	void ResetForwardCacheIfSameLevel(string path)
	{
		if (ForwardStack.Count > 0 && IsOnSameLevelAsPrevious(path))
			ForwardStack.Clear();
	}

	bool AreDifferentConnections(string path)
	{
		string[] tokens = path.Split(Path.DirectorySeparatorChar);

		if (!BackStackTokens[1].Equals(tokens[1]))
			return true;
		return false;
	}

	bool IsOnSameLevelAsPrevious(string path)
	{
		string[] tokens = path.Split(Path.DirectorySeparatorChar);

		if (ForwardStackTokens.Length <= tokens.Length)
			return true;

		return false;
	}

	bool IsMovingForwardInDirectory(string path)
	{
		string[] tokens = path.Split(Path.DirectorySeparatorChar);

		if (BackStackTokens.Length < tokens.Length)
			return true;
		
		return false;
	}
}
