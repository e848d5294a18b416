using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.Transfer.Cobol
{
    /// <summary>
    /// A Class to Build a Cobol Object from a parsed Cobol stream.
    /// </summary>
    public class CobolObjectBuilder
    {
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filePath">A COBOL copybook to load layout.</param>
		/// <param name="options">Cobol options.</param>
		public CobolObjectBuilder(string filePath, CobolOptions options)
		{
			FilePath = filePath;
			Options = options;
		}
		
		/// <summary>
		/// Cobol Objects in the file.
		/// </summary>
		public List<CobolItem> Objects { get; } = new List<CobolItem>();
		
		/// <summary>
		/// Current Object Being Parsed.
		/// </summary>
		private CobolItem _CurrentObject;

		/// <summary>
		/// File Context in which this file exists.
		/// </summary>
		public IFileContext FileContext { get; set; }

		/// <summary>
		/// Filepath of the Cobol Copybook.
		/// </summary>
		private string FilePath { get; }

		/// <summary>
		/// Option to for Cobol Parser.
		/// </summary>
		private CobolOptions Options { get; }

		/// <summary>
		/// Parsed Object Stack.
		/// </summary>
		private readonly Stack<CobolItem> _Stack = new Stack<CobolItem>();

		/// <summary>
		/// Level for condition object.
		/// </summary>
		private readonly int ConditionLevel = 88;

		/// <summary>
		/// Builds Cobol Object.
		/// </summary>
		public CobolItem BuildObject()
        {
            var filePath = FilePath;
            if (Options.IgnoreLineNumberAtStart)
            {
                // The copy with numbers stripped goes to a temporary file, and the finally block
                // below deletes it whether or not parsing succeeds.
                filePath = RemoveLineNumbers(FilePath);
            }

            try
            {
                using var reader = CreateStreamReader(filePath);
                var parser = new CobolParser(reader);
                var topNode = parser.Parse();
                var data = BuildObject(topNode);

                // Several top-level records are wrapped under one synthetic item named "Root"; a
                // single record is returned as it is.
                if (data.Length > 1)
                {
                    var obj = new CobolItem { Name = "Root" };
                    obj.Children.AddRange(data);

                    return obj;
                }

                // Throws if nothing was built; the catch below rewraps that as a TransferException
                // too.
                return data[0];
            }
            catch (System.Exception e)
            {
                // Every failure, including the builder's own TransferException, is wrapped again
                // so callers only ever see one exception type.
                throw new TransferException(e.Message, e);
            }
            finally
            {
                // if the temporary file exists delete it.
                if (Options.IgnoreLineNumberAtStart && filePath.FileExists())
                {
                    filePath.DeleteFile();
                }
            }
        }

        /// <summary>
        /// Removes at the start of the file.
        /// </summary>
        /// <returns>Temporary File Path.</returns>
        private string RemoveLineNumbers(string filePath)
        {
            try
            {
                var destFileName = TempFileManager.GetTempFileName(nameof(CobolObjectBuilder));
                using var sourceReader = CPStreamReader.Create(filePath, FileContext);
                using var destWriter = new StreamWriter(destFileName);

                // Each line is written back with the platform newline, whatever line endings the
                // source used.
                while (sourceReader.ReadLine() is { } readLine)
                {
                    var lineWithoutNumber = RemoveLineNumber(readLine);
                    destWriter.WriteLine(lineWithoutNumber);
                }

                return destFileName;
            }
            catch (IOException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Removes line number at start of copybook layout.
        /// </summary>
        /// <param name="line">A line.</param>
        /// <returns>Line Without a number.</returns>
        private string RemoveLineNumber(string line)
        {
            // Strips only the leading run of digits, so "000100 01 A." becomes " 01 A."; the
            // spaces that follow are kept.
            for (var i = 0; i < line.Length; i++)
            {
                if (!char.IsDigit(line[i]))
                {
                    return line.Substring(i);
                }
            }

            // A line made only of digits, or an empty line, becomes empty.
            return string.Empty;
        }

        /// <summary>
        /// Builds Cobol object.
        /// </summary>
        private CobolItem[] BuildObject(Node topNode)
		{
			var child = topNode.GetChildAt(0);
			var childType = (CobolConstants)child.GetId();

			switch (childType)
			{
				case CobolConstants.DATA_DIVISION:
					BuildDataDivision(child);
					break;
				case CobolConstants.RECORD_DESCRIPTION:
					BuildRecorDescription(child);
					break;
				case CobolConstants.FILE_AND_SORT_DESCRIPTION:
					BuildFileAndSortDescription(child);
					break;
				default:
					throw new TransferException($"Invalid node <{(CobolConstants)child.GetId()}>.");
			}

			// Returns every top-level record gathered so far; an empty result makes the caller
			// fail when it reads the first element.
			return Objects.ToArray();
		}

		/// <summary>
		/// Builds Cobo Data Division.
		/// </summary>
		/// <param name="node">Data Division Cobol Node.</param>
		/// 
		private void BuildDataDivision(Node node)
		{
			for (int i = 0; i < node.GetChildCount(); i++)
			{
				var child = node.GetChildAt(i);

				if (child.GetChildCount() > 0 && child.GetChildAt(0).GetId() == (int)CobolConstants.FILE1)
				{
					BuildFileSection(child);
				}
			}
		}

		/// <summary>
		/// Builds Cobol File Section.
		/// </summary>
		/// <param name="fileSection">File Section Cobol Node.</param>
		private void BuildFileSection(Node fileSection)
		{
			// Starts at 3, so the first three children of the file section node are never read as
			// descriptions.
			for (int i = 3; i < fileSection.GetChildCount(); i++)
			{
				BuildFileAndSortDescription(fileSection.GetChildAt(i));
			}
		}

		/// <summary>
		/// Builds Cobol file and sort description.
		/// </summary>
		/// <param name="fileAndSort">File and Sort Description.</param>
		private void BuildFileAndSortDescription(Node fileAndSort)
		{
			if(fileAndSort.GetChildAt(0).GetId() == (int)CobolConstants.SD)
			{
				// SD entries are not built.
				return;
			}

			for (int i = 0; i < fileAndSort.GetChildCount(); i++)
			{
				if (fileAndSort.GetChildAt(i).GetId() == (int)CobolConstants.RECORD_DESCRIPTION)
				{
					BuildRecorDescription(fileAndSort.GetChildAt(i));
				}
			}
		}

		/// <summary>
		/// Builds Record Description.
		/// </summary>
		/// <param name="recordDescription">Record description node.</param>
		private void BuildRecorDescription(Node recordDescription)
		{
			for (int i = 0; i < recordDescription.GetChildCount(); i++)
			{
				BuildSingleRecordDescription(recordDescription.GetChildAt(i));
			}
		}

		/// <summary>
		/// Builds CobolItem from single reacord description.
		/// </summary>
		/// <param name="singleRecord">A Cobol node.</param>
		private void BuildSingleRecordDescription(Node singleRecord)
		{
			// Child 0 is the level number token and child 1 the identifier; the clauses start at
			// index 2.
			var levelToken = (Token)singleRecord.GetChildAt(0);
			var identifier = singleRecord.GetChildAt(1);
			var identifierToken = (Token)identifier.GetChildAt(0);
			var cobolName = identifierToken.GetImage();

			var name = CreateName(cobolName);

			var obj = new CobolItem
			{
				CobolName = cobolName,
				Name = name,
				Level = Convert.ToInt32(levelToken.GetImage()),
				IsFiller = cobolName == "FILLER"
			};

			// return from condition name step.
			if (obj.Level == ConditionLevel)
			{
				return;
			}

			// The item is placed in the tree before its clauses are read; the clauses only fill
			// its own properties.
			HandleNewObject(obj);

			for (int i = 2; i < singleRecord.GetChildCount(); i++)
			{
				if (singleRecord.GetChildAt(i).GetId() == (int)CobolConstants.DATA_DESCRIPTION_CLAUSES)
				{
					BuildDataDescriptionClause(obj, singleRecord.GetChildAt(i));
				}
			}
		}

		/// <summary>
		/// Creates a name for Object Ensuring uniqueness.
		/// </summary>
		/// <param name="name">Name of the cobol field.</param>
		/// <returns></returns>
        private string CreateName(string name)
        {
            // Runs of dashes collapse and leading or trailing dashes disappear, so "CUST--NAME-"
            // becomes "CUST_NAME"; nothing here checks that names are unique.
            var tokens = name.Split('-');
            var objectName = string.Empty;
            var objNames = tokens.Where(token => !string.IsNullOrEmpty(token));
            foreach (var token in objNames)
            {
                if (!string.IsNullOrEmpty(objectName))
                {
                    objectName += "_";
                }

                objectName += token;
            }

            return objectName;
        }

		/// <summary>
		/// Handles new Object and arranges them in list.
		/// </summary>
		/// <param name="obj">A Cobol Object.</param>
		private void HandleNewObject(CobolItem obj)
		{
			// first level object.
			if (_CurrentObject == null)
			{
				_CurrentObject = obj;
				Objects.Add(obj);
				return;
			}

			// object level greater than current object that implies an object is in parent child case
			// push current and make newly created object as current.
			if (obj.Level > _CurrentObject.Level)
			{
				// The stack always holds the ancestors of the current item, the nearest parent on
				// top.
				_Stack.Push(_CurrentObject);
				_CurrentObject.Children.Add(obj);
				_CurrentObject = obj;
				return;
			}

			// if objects have te same level that implies object is sibling
			// pop element from stack, add child and again push that to stack and
			// change current to the newly created value.
			if (_CurrentObject.Level == obj.Level)
			{
				// A sibling joins the parent on top of the stack, and the parent is pushed back so
				// it still holds its place as an ancestor.
				if (_Stack.Count > 0)
				{
					_CurrentObject = _Stack.Pop();
					_CurrentObject.Children.Add(obj);
					_Stack.Push(_CurrentObject);
					_CurrentObject = obj;
					return;
				}

				_CurrentObject = obj;
				Objects.Add(obj);
				return;
			}

			// if levels are decreasing that implies that popoing element from stack and
			// again recursing to create a child.
			if (obj.Level < _CurrentObject.Level)
			{
				// Moves up one ancestor at a time and tries again until the levels match or the
				// stack is empty; e.g. 05 after 10 under 05 under 01 pops back to the first 05 and
				// adds a sibling.
				if (_Stack.Count > 0)
				{
					_CurrentObject = _Stack.Pop();
					HandleNewObject(obj);
					return;
				}

				// With no ancestor left the item starts a new top-level record, even if its level
				// is not 01.
				_CurrentObject = obj;
				Objects.Add(obj);
			}
		}

		/// <summary>
		/// Builds data description clauses.
		/// </summary>
		/// <param name="obj">CobolObject.</param>
		/// <param name="clauses">Data description clauses.</param>
		private void BuildDataDescriptionClause(CobolItem obj, Node clauses)
		{
			for (int i = 0; i < clauses.GetChildCount(); i++)
			{
				var child = clauses.GetChildAt(i);
				var id = (CobolConstants)child.GetId();

				switch (id)
				{
					case CobolConstants.PICTURE_CLAUSE:
						{
							BuildPictureClause(obj, child);
							break;
						}

					case CobolConstants.USAGE_CLAUSE:
						{
							BuildUsageClause(obj, child);
							break;
						}
					case CobolConstants.OCCURS_CLAUSE:
						{
							BuildOccursClause(obj, child);
							break;
						}
					case CobolConstants.SIGN_CLAUSE:
						{
							BuildSignClause(obj, child);
							break;
						}
					case CobolConstants.REDEFINE_CLAUSE:
						{
							BuildRedefineClause(obj, child);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Builds redefine clause.
		/// </summary>
		/// <param name="obj">Cobol Object.</param>
		/// <param name="redefine">Redefine Node.</param>
		private void BuildRedefineClause(CobolItem obj, Node redefine)
		{
			obj.RedefinesCobolName = ((Token)redefine.GetChildAt(1)).GetImage();
		}

		/// <summary>
		/// Builds sign clause.
		/// </summary>
		/// <param name="obj">Cobol Object.</param>
		/// <param name="sign">Sign Node.</param>
		private void BuildSignClause(CobolItem obj, Node sign)
		{
			// With two children the sign choice is the second one, the first being taken as the
			// optional leading keyword.
			var signCount = sign.GetChildCount() == 2 ? 1 : 0;
			var element = sign.GetChildAt(signCount);
			var choice = element.GetChildAt(0);

			switch ((CobolConstants)choice.GetId())
			{
				case CobolConstants.LEADING_SEPARATE:
					{
						obj.Sign= CobolSign.Leading;
						// More than one child means SEPARATE followed the LEADING keyword.
						obj.IsSignSeparate = choice.GetChildCount() > 1;
						break;
					}

				case CobolConstants.TRAILING_SEPARATE:
					{
						obj.Sign = CobolSign.Trailing;
						obj.IsSignSeparate = choice.GetChildCount() > 1;
						break;
					}

				case CobolConstants.LEADING:
					{
						obj.Sign = CobolSign.Leading;
						break;
					}

				case CobolConstants.TRAILING:
					{
						obj.Sign = CobolSign.Trailing;
						break;
					}

				case CobolConstants.SEPARATE:
					{
						// A bare SEPARATE leaves Sign at whatever it was before.
						obj.IsSignSeparate = true;
						break;
					}
			}
		}

		/// <summary>
		/// Builds occurs clause.
		/// </summary>
		/// <param name="obj">Cobol Object.</param>
		/// <param name="occurs">Occurs Node.</param>
		private void BuildOccursClause(CobolItem obj, Node occurs)
		{
			BuildOccursRange(obj, occurs.GetChildAt(1));

			// The depending-on part is looked for only at child index 2.
			if (occurs.GetChildCount() > 2 && occurs.GetChildAt(2).GetId() == (int)CobolConstants.OCCURS_DEPENDING_ON)
			{
				BuildOccursDependingOn(obj, occurs.GetChildAt(2));
			}
		}

		/// <summary>
		/// Builds occurs depending on clause.
		/// </summary>
		/// <param name="obj">Cobol Object.</param>
		/// <param name="dependingOn">Occurs Depending on Node.</param>
		private void BuildOccursDependingOn(CobolItem obj, Node dependingOn)
		{
			obj.OccursDependingOnElement = ((Token)dependingOn.GetChildAt(2)).GetImage();
		}

		/// <summary>
		/// Builds occurs range,
		/// </summary>
		/// <param name="obj">A Cobol Element.</param>
		/// <param name="occursRange">OccursRange Node.</param>
		private void BuildOccursRange(CobolItem obj, Node occursRange)
		{
			// if occurs element does to have 'TO' part, just build Occurs element from it.
			if (occursRange.GetChildCount() <= 2)
			{
				var occursString = ((Token)occursRange.GetChildAt(0)).GetImage();
				obj.Occurs = Convert.ToInt32(occursString);
				return;
			}

			// has to part.
			var minOccurs = string.Empty;
			// Each bound is read only if it is an integer literal; otherwise that bound stays 0.
			if (occursRange.GetChildAt(0).GetId() == (int)CobolConstants.INTEGER)
			{
				minOccurs = ((Token)occursRange.GetChildAt(0)).GetImage();
				obj.MinOccurs = Convert.ToInt32(minOccurs);
			}

			if (occursRange.GetChildAt(2).GetId() == (int)CobolConstants.INTEGER)
			{
				obj.MaxOccurs = Convert.ToInt32(((Token)occursRange.GetChildAt(2)).GetImage());
			}
		}

		/// <summary>
		/// Builds Picture Clause from cobol file.
		/// </summary>
		/// <param name="obj">Cobol Item.</param>
		/// <param name="picture">Picture String Node.</param>
		private void BuildPictureClause(CobolItem obj, Node picture)
		{
			for (int i = 0; i < picture.GetChildCount(); i++)
            {
				if (picture.GetChildAt(i).GetId() == (int)CobolConstants.PICTURE_STRING)
				{
					obj.PictureString = ((Token)picture.GetChildAt(i).GetChildAt(0)).GetImage();
					obj.PictureStringStartLine = picture.GetChildAt(i).GetStartLine();
					obj.PictureStringStartCol = picture.GetChildAt(i).GetStartColumn();
				}
			}
		}

		/// <summary>
		/// Builds usage clause.
		/// </summary>
		/// <param name="obj">Cobol Item.</param>
		/// <param name="usage">Usage node.</param>
		private void BuildUsageClause(CobolItem obj, Node usage)
		{
			for (int i = 0; i < usage.GetChildCount(); i++)
			{
				if (usage.GetChildAt(i).GetId() == (int)CobolConstants.USAGE_CHOICE)
				{
					BuildUsageChoice(obj, usage.GetChildAt(i));
				}
			}
		}

		/// <summary>
		/// Builds Cobol Usage Choice.
		/// </summary>
		/// <param name="obj">Cobol Item.</param>
		/// <param name="usageChoice">Usage Choice Node.</param>
		private void BuildUsageChoice(CobolItem obj, Node usageChoice)
		{
			// Starts from the current usage, so a choice not listed below keeps what was there.
			var type = obj.Usage;
			switch ((CobolConstants)usageChoice.GetChildAt(0).GetId())
			{
				case CobolConstants.COMP:
					{
						type = CobolUsage.Comp;
						break;
					}

				case CobolConstants.COMP1:
					{
						type = CobolUsage.Comp1;
						break;
					}
				case CobolConstants.COMP2:
					{
						type = CobolUsage.Comp2;
						break;
					}
				case CobolConstants.COMP3:
					{
						type = CobolUsage.Comp3;
						break;
					}

				case CobolConstants.COMP4:
					{
						type = CobolUsage.Comp4;
						break;
					}

				case CobolConstants.BINARY:
					{
						type = CobolUsage.Binary;
						break;
					}

				case CobolConstants.PACKEDDECIMAL:
					{
						type = CobolUsage.PackedDecimal;
						break;
					}
			}

			obj.Usage = type;
		}

		private StreamReader CreateStreamReader(string filePath)
        {
            try
            {
                // Opening errors are rewrapped as TransferException with the same message.
                return CPStreamReader.Create(filePath, FileContext);
            }
            catch (System.Exception e)
            {
                throw new TransferException(e.Message, e);
            }
        }
    }
}
