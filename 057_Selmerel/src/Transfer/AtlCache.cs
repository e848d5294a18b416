/*
 * Caches up to 500 type-checked scripts, keyed by a script's generated text followed by the
 * current project path, so a script that generates the same text in the same project is
 * type-checked once and later calls get back the cached instance.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer
{
	public class AtlCache : MruCache<string, AtlScript>
	{
		public AtlCache() : base(500)
		{
		}

		private AtlScript ScriptFromCache(AtlScript script)
		{
			if (script == null)
			{
				return new AtlScript(new List<AtlCommand>(), null);
			}

			var currentProjectPath = AtlProjectRepository.Instance.Path;
			var cacheKey = script.GetGeneratedText() + currentProjectPath;

			void AddScriptToCache()
			{
				if (IsKeyProjectPath())
				{
					return;
				}
				Add(cacheKey, script);
			}

			bool IsKeyProjectPath()
			{
				// True only when the generated text adds nothing to the key and the project path
				// is not empty; such scripts are type-checked but not cached.
				return cacheKey.Equals(currentProjectPath) && !string.IsNullOrEmpty(cacheKey);
			}

			if (TryGet(cacheKey, out var cachedScript))
			{
				return cachedScript;
			}

			var typeChecker = new AtlTypeChecker(script);
			typeChecker.Process();
			script.CurrentTypeChecker = typeChecker;
			AddScriptToCache();

			return script;
		}

		public AtlScript GetUpdatedScript(AtlScript script)
		{
			return ScriptFromCache(script);
		}

	}
}
