/*
 * Gives the inherited block finder a filter on AST nodes that rejects a node by its own id and its
 * parent's id; null nodes and anything not rejected are accepted.
 */
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation;

public class PythonCodeBlockFinder : LLParseDataCodeBlockFinder {

	public PythonCodeBlockFinder() {
		this.Filter = astNode => {
			if (astNode != null) {
				switch (astNode.Id) {

					case 14006:
						// A 14006 node directly inside another 14006 is rejected, so only the
						// outermost node of such a chain stays.
						if (astNode.Parent?.Id == 14006) {
							return false;
						}
						break;

					case 14046:
						break;

					// Any other id is rejected when its parent is 14004, 14033 or 14057; 14046
					// nodes skip this check.
					default:
						if (astNode.Parent != null) {
							switch (astNode.Parent.Id) {
								case 14004:
								case 14033:
								case 14057:
									return false;
							}
						}
						break;

				}
			}
			return true;
		};
	}
}
