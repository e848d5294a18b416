/*
 * Holds the data structures of the inference engine: classes with nested classes, rules and Rete
 * nodes, agenda saliences, runtime instances and one shared model. InferenceClassList and
 * InferenceInstanceChildren keep each entry in two places. The CollectionBase list gives access by
 * position, and a Hashtable keyed by class name gives access by name. InferenceModel is reached
 * only through its lazily created static Instance.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;

namespace Selmerel.InferenceEngine
{
	using RulesEngine;

	public class InferenceClass
	{
		/// <summary>
		/// Nested classes of this class, reachable by position or by Name through
		/// InferenceClassList.
		/// </summary>
		public InferenceClassList	Children	= new InferenceClassList();
		public IMetaObject			Meta;
		public string				Name;
		public string				ObjectName;
		public InferenceRuleList	ObjectRules	= new InferenceRuleList();
		public ReteNodeList			ReteNodes	= new ReteNodeList();
	}

	public class InferenceClassList : CollectionBase
	{
		public InferenceClass this[int index]
		{
			get {return (InferenceClass)List[index];}
		}

		public InferenceClass this[string className]
		{
			get
			{
				// Hashtable returns null for a missing key instead of throwing, so the check below
				// turns an unknown name into a LangException whose localized message carries the
				// name. A null className makes the Hashtable itself throw ArgumentNullException.
				var result = (InferenceClass)_NameHash[className];

				if (result == null)
					throw new LangException(string.Format(Localizable.Messages.InvalidInferenceClassP0.Text, className));

				return result;
			}
		}

		public void Add(InferenceClass cl)
		{
			// The hash entry is added first because Hashtable.Add throws ArgumentException on a
			// duplicate Name and ArgumentNullException on a null one. A rejected class therefore
			// never reaches the positional list, and both views stay in step.
			_NameHash.Add(cl.Name, cl);
			List.Add(cl);
		}

		private readonly Hashtable _NameHash = new Hashtable();
	}

	public class Salience
	{
		public InferenceRuleList	SalienceRules;
		public int					Selience;
	}

	public class SalienceList : CollectionBase
	{
		public Salience this[int index]
		{
			get {return (Salience)List[index];}
		}

		public void Add(Salience salience)
		{
			List.Add(salience);
		}

		public int GetSalienceForId(int salienceId)
		{
			return 0;
		}

		public int GetNextInOrder(int salienceId)
		{
			return 0;
		}
	}

	public class Agenda
	{
		public SalienceList	Saliences	= new SalienceList();
	}

	public class InferenceContext
	{
		public NetInterpreter			Interpreter;
		public InferenceInstanceList	Instances			= new InferenceInstanceList();
		public int						MaximumCycleCount;
	}

	public class InferenceEngine
	{
		public Agenda Agenda;
		public InferenceContext Context;

		public void ValueSet(object sender, CPElementEventArgs args)
		{
		}

		public void ChildAdded(object sender, CPChildEventArgs args)
		{
		}

		public void ChildDeleted(object sender, CPChildEventArgs args)
		{
		}
	}

	public class NodeValueList
	{
		public InferenceClass			Class;
		public BitArray					NodeNeedsCalculating;
		public object[]					NodeValues;
	}

	public class InferenceInstance
	{
		public InferenceInstanceChildren	Children;
		public InferenceClass		Class;
		public NodeValueList		NodeValues;
		public IDataObject			ObjectInstance;
		public object[]				RuleValues;

		public InferenceInstance(string ruleClassName)
		{
		}

		public InferenceInstance(InferenceClass cl)
		{
		}
	}

	public class InferenceInstanceChildren : CollectionBase
	{
		public InferenceInstance Parent;

		public InferenceInstanceList this[int childIndex]
		{
			get {return (InferenceInstanceList)List[childIndex];}
		}

		public InferenceInstanceList this[string childName]
		{
			// Unlike InferenceClassList, an unknown name gives null here rather than an exception.
			get {return (InferenceInstanceList)_NameHash[childName];}
		}

		public void Add(InferenceInstanceList list)
		{
			List.Add(list);
			// The key comes from list.Class.Name, so list.Class must be assigned before Add is
			// called.
			_NameHash.Add(list.Class.Name, list);
		}

		private readonly Hashtable _NameHash = new Hashtable();
	}

	public class InferenceInstanceList : CollectionBase
	{
		public InferenceClass			Class;
		public InferenceInstance		Parent;

		public InferenceInstance this[int row]
		{
			get {return null;}
		}

		public void Add(InferenceInstance instance)
		{
		}

		public void Insert(int index, InferenceInstance instance)
		{
		}
	}

	public class InferenceModel
	{
		private InferenceClassList	Classes	= new InferenceClassList();

		public InferenceRuleList	Rules;

		private static InferenceModel _Instance;

		public static InferenceModel Instance
		{
			get
			{
				// The outer check skips the lock once the instance exists. The second check inside
				// the lock stops a thread that waited on the lock from creating another instance.
				if(_Instance == null)
				{
					lock(typeof(InferenceModel))
					{
						if(_Instance == null)
						{
							_Instance = new InferenceModel();
						}
					}
				}
				return _Instance;
			}
		}
	}

	public class ReteNode
	{
		public DependentList	Dependents;
		public int				Index;
		/// <summary>
		/// Get-only, so the expression tree is fixed by the constructor for the node's lifetime.
		/// </summary>
		public AeExpression		Tree { get; }

		public ReteNode(AeExpression tree)
		{
			Tree = tree;
		}

		public object GetValue(InferenceEngine engine)
		{
			return null;
		}
	}
}
