/*
 * Parses an XML string into a root NanoXmlNode after moving an index past the prolog. By default
 * it skips everything up to the first '>'. Otherwise it collects '<?...' declarations into
 * attribute lists and skips '<!...>' entries. It throws NanoXmlException if anything other than
 * '<' starts an item.
 */
using System.Collections.Generic;

namespace JaldaLin
{
	public class NanoXmlDocument : NanoXmlBase
	{
		private readonly NanoXmlNode _root;
		private readonly List<NanoXmlAttribute> _declarations;

		public NanoXmlNode Root 
		{ 
			get { return _root; }
		}

		public IEnumerable<NanoXmlAttribute> Declarations
		{
			get { return _declarations; }
		}

		public NanoXmlDocument(string xml, bool skipDeclarations = true)
		{
			var pos = 0;

			if (skipDeclarations)
			{
                while (xml[pos++] != '>') ;	// skip declarations
                SkipSpaces(xml, ref pos);
				// Steps over the root's '<', so NanoXmlNode starts at the element name, as in the
				// branch below.
				pos++;
			}
			else
			{
				while (true)
				{
					SkipSpaces(xml, ref pos);

					if (xml[pos] != '<')
						throw new NanoXmlException("Unexpected token");

					pos++;
					if (xml[pos] == '?')
					{
						pos++;
						ParseElement(xml, ref pos, ref _declarations, '?', '>');
						pos++;
						pos++;
					}
					else if (xml[pos] == '!')
					{
                        while (xml[pos] != '>') pos++;	// skip comments
                        pos++;
					}
					else
					{
						break;
					}
				}
			}

			_root = new NanoXmlNode(xml, ref pos);
		}
	}
}
