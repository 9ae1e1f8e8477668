using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;

namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// Class maintains info on the element
	/// </summary>
	public class ElementToObjectMap
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ElementToObjectMap()
		{
			// Every collection starts allocated and empty, so IsEmpty, MergeTree and the lookups
			// can read Count without null checks.
			ContainedElements = new Dictionary<string, ElementToObjectMap>();
			ContainedNamedElements = new Dictionary<string, Dictionary<string, NamedElementToObjectMap>>();
			Attributes = new Dictionary<string, string>();
			// Starts as empty text, not null: the ElementText setter rejects null, and
			// ElementTextTokens splits this value directly.
			ElementText = string.Empty;
			// A new element is a root until AddElement attaches it to a parent.
			Parent = null;
		}

		private Dictionary<string, ElementToObjectMap> _ContainedElements;
		private Dictionary<string, string> _Attributes;
		private Dictionary<string, Dictionary<string, NamedElementToObjectMap>> _ContainedNamedElements;
		private string _ElementText;
		private ElementToObjectMap _Parent;

		/// <summary>
		/// Key-value pair elements
		/// </summary>
		public Dictionary<string, string> Attributes
		{
			get
			{
				return _Attributes;
			}
			// Setters are protected, but MergeTree assigns whole dictionaries from another tree,
			// so two trees can end up holding the same dictionary instance.
			protected set
			{
				_Attributes = value;
			}
		}

		/// <summary>
		/// Dictionary of contained elements
		/// </summary>
		public Dictionary<string, ElementToObjectMap> ContainedElements
		{
			get
			{
				return _ContainedElements;
			}
			protected set
			{
				_ContainedElements = value;
			}
		}

		/// <summary>
		/// list of contained elements
		/// </summary>
		public Dictionary<string, Dictionary<string, NamedElementToObjectMap>> ContainedNamedElements
		{
			get
			{
				return _ContainedNamedElements;
			}
			protected set
			{
				_ContainedNamedElements = value;
			}
		}

		/// <summary>
		/// Text that is contained in the element.
		/// </summary>
		public string ElementText
		{
			get
			{
				return _ElementText;
			}
			set
			{
				// Null is rejected so that string comparisons in MergeTree and the regex split in
				// ElementTextTokens always get a string.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				_ElementText = value;
			}
		}

		/// <summary>
		/// Parent element containing the insance of this element object
		/// </summary>
		public ElementToObjectMap Parent
		{
			get
			{
				return _Parent;
			}
			protected set
			{
				_Parent = value;
			}
		}

		/// <summary>
		/// The root element containing all child elements nested through the referenced instance
		/// </summary>
		public ElementToObjectMap RootParent
		{
			get
			{
				// Walks Parent links up to the node with no parent. A node that was never attached
				// is its own root.
				ElementToObjectMap parent = this;
				while (parent.Parent != null)
				{
					parent = parent.Parent;
				}
				return parent;
			}
		}

		/// <summary>
		/// Used to identify when all instance variables have not been set
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// A node counts as empty only if it has no children of either kind, no attributes,
				// and text that is null or empty. Whitespace-only text still counts as content.
				if ((ContainedElements.Count == 0) &&
					(ContainedNamedElements.Count == 0) &&
					(Attributes.Count == 0) &&
					(string.IsNullOrEmpty(ElementText)))
				{
					return true;
				}
				return false;
			}
		}


		/// <summary>
		/// Returns the Element tokens without the white spaces.
		/// </summary>
		public List<string> ElementTextTokens
		{
			get
			{
				List<string> elementTokens = new List<string>();

				// Leading or trailing whitespace makes Regex.Split return empty strings at the
				// ends, so the loop below drops them. For example, " a  b " gives ["a", "b"].
				string[] tokenArray = System.Text.RegularExpressions.Regex.Split(_ElementText, @"\s+");

				foreach (string element in tokenArray)
				{
					if (element.Trim().Length != 0)
					{
						elementTokens.Add(element);
					}
				}
				return elementTokens;
			}
		}

		/// <summary>
		/// Adds an attribute and its corresponding value to dictionary
		/// </summary>
		/// <param name="attributeName">Name of the attribute</param>
		/// <param name="attributeValue">Value of the attribute</param>
		public void AddAttribute(string attributeName, string attributeValue)
		{
			// A name made only of whitespace is rejected the same way as a null or empty name.
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
			{
				throw new ArgumentNullException(attributeName);
			}
			if (attributeValue == null)
			{
				throw new ArgumentNullException(attributeValue);
			}
			// Dictionary.Add throws ArgumentException if the name is already present. Use
			// UpdateAttributeValue to overwrite an existing attribute.
			Attributes.Add(attributeName, attributeValue);
		}

		/// <summary>
		/// returns the attributes and corresponding values
		/// </summary>
		public List<KeyValuePair<string, string>> GetAttributes
		{
			get
			{
				// Returns a new list, so callers can change it without touching Attributes.
				List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
				foreach (var item in Attributes)
				{
					items.Add(item);
				}
				return items;
			}
		}

		/// <summary>
		/// Fetches attribute value of the passed attribute name. Caller must pass in the AttributeName and must handle exceptions
		/// </summary>
		/// <param name="attributeName">Name of the attribute</param>
		/// <param name="attributeValue">returns the value of the attribute</param>
		/// <returns>True if the attribute exists</returns>
		public bool TryGetAttributeValue(string attributeName, out string attributeValue)
		{
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
			{
				throw new ArgumentNullException(attributeName);
			}

			return Attributes.TryGetValue(attributeName, out attributeValue);
		}


		/// <summary>
		/// Helper method to fetch value of attribute name from Attributes dictionary for the current element object
		/// </summary>
		/// <param name="attributeName">name of the attribute</param>
		/// <returns>value of attribute name</returns>
		public string GetAttributeValue(string attributeName)
		{
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
			{
				throw new ArgumentNullException(attributeName);
			}

			// The indexer throws KeyNotFoundException for a missing attribute. Callers such as
			// MechanismElement.Validate catch that exception to apply a default.
			return Attributes[attributeName];
		}

		/// <summary>
        /// Attribute value of name is a boolean yes or no
		/// </summary>
		/// <param name="attributeName">name of the attribute</param>
		/// <returns>Interpretation of the attribute value, true or false</returns>
        public bool GetAttributeValueAsBoolean(string attributeName)
		{
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
			{
				throw new ArgumentNullException("attributeName");
			}
			// Matching is case-insensitive, so "YES", "Yes" and "yes" all return true. Any other
			// value, including an empty string, throws.
			var invariantCulture = new CultureInfo("en-US");

			// A missing attribute throws KeyNotFoundException here, before the yes/no check.
			string resultString = GetAttributeValue(attributeName);

			if (string.Compare(resultString, "yes", /* ignoreCase */true, invariantCulture) == 0)
			{
				return true;
			}
			if (string.Compare(resultString, "no", /* ignoreCase */true, invariantCulture) == 0)
			{
				return false;
			}

			throw new PridevikException(PridevikError.Instance.GetString("PridevikParseIllegalBooleanAttribute"),
					"PridevikParseIllegalBooleanAttributeNumber");
		}

        /// <summary>
		/// Attribute value of name is a integer number
        /// </summary>
        /// <param name="attributeName">name of the attribute</param>
        /// <returns>value of attribute name as Int32</returns>
        public int GetAttributeValueAsInt32(string attributeName)
        {
            if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
            {
                throw new ArgumentNullException("attributeName");
            }

            CultureInfo enUSCulture = new CultureInfo("en-US");

            // Convert.ToInt32 throws FormatException for text that is not a number and
            // OverflowException for values outside the Int32 range. A missing key throws
            // KeyNotFoundException.
            return Convert.ToInt32(Attributes[attributeName], enUSCulture);
        }

		/// <summary>
		/// Method to add an element and its corresponding ElementToObjectmap instance to Contained elements dictionary of parent 
		/// </summary>
		/// <param name="element">Name of the contained element</param>
		/// <param name="parentElementObject">ElementToObjectMap instance of the Element that would contain the element</param>
		public virtual void AddElement(string element, ElementToObjectMap parentElementObject)
		{
			if (string.IsNullOrEmpty(element) || string.IsNullOrEmpty(element.Trim()))
			{
				throw new ArgumentNullException("element");
			}

			if(parentElementObject == null)
			{
				throw new ArgumentNullException("ParentObject");
			}

			ElementToObjectMap value;
			// Names are unique per parent. Adding a second child with the same name throws instead
			// of replacing the first.
			if(parentElementObject.ContainedElements.TryGetValue(element, out value))
			{
				throw new ArgumentException("Element already exists");
			}

			//Add the element name and its corresponding ElementToObjectMap to Contained elements dictionary of parent
			parentElementObject.ContainedElements.Add(element, this);

			//Add the parent for self
			Parent = parentElementObject;
		}

		/// <summary>
		/// Method can be used to update value of Attribute in the Attributes dictionary for the element instance on which this method is
		/// called into. Assumes that it is called in the correct context - that is - on the correct instance of an element's object.
		/// </summary>
		/// <param name="attributeName">AttributeName</param>
		/// <param name="attributeValue">Attribute Value</param>
		public void UpdateAttributeValue(string attributeName, string attributeValue)
		{
			if (string.IsNullOrEmpty(attributeName) || string.IsNullOrEmpty(attributeName.Trim()))
			{
				throw new ArgumentNullException(attributeName);
			}
			if (string.IsNullOrEmpty(attributeValue) || string.IsNullOrEmpty(attributeValue.Trim()))
			{
				throw new ArgumentNullException(attributeValue);
			}
			Attributes[attributeName] = attributeValue;
		}


        /// <summary>
        /// Iterate through the various dictionaries within the current ElementToObjectMap instance, ContainedElements, ContainedNamedElements,
		/// for a specific element based on an input identifier. Returns null if its not present in the structures.
		/// Note :
		/// 1. elementIdentifier can refer to both singular element names as well as arrays. 
		///    Example - LocateElement recognizes both 'DefaultIdentities/Identity' as well as 'DefaultIdentities/Identity[service@Hostname]'
		/// 2. Overloaded method, returns element instance irrespective of ContainedElement or ContainedNamedElements. Be careful to
		///	   use the correct one on the returned ElementToObjectMap instance.
		/// </summary>
		/// <param name="elementIdentifier">the name of the element to retrieve within this current ElementToObjectMap instance</param>
		/// <returns>ElementToObjectMap instance of the target element being identified by elementIdentifier</returns>

        public ElementToObjectMap LocateElement(string elementIdentifier)
        {
            Dictionary<string, NamedElementToObjectMap> nameToElement;
            // With false, a bare name without a bracket resolves only through ContainedElements,
            // never through the named-element arrays.
            return _LocateElement(elementIdentifier, false, out nameToElement);
        }

		/// <summary>
        /// Another overloaded method of LocateElement to handle cases where Containednamedelements may contain more than one instance of key element for
		/// different namestrings. Hence return the Value of Containednamedelements as a list of NamedElements.
		/// This can be used to find multiple occurence of a namedElement.
		/// Returns null if no such named element array exists.
		/// </summary>
		/// <param name="elementIdentifier">the name of the element array to retrieve</param>
		/// <returns>List of named elements for the same element name corresponding to different names in the Containednamedelements dictionary</returns>
		public List<NamedElementToObjectMap> LocateNamedElements(string elementIdentifier)
		{
			Dictionary<string, NamedElementToObjectMap> nameToElement;
			List<NamedElementToObjectMap> namedElementsList = new List<NamedElementToObjectMap>();

			// On failure the out dictionary may be null, so the null return must be handled before
			// the values are read.
			if (_LocateElement(elementIdentifier, true, out nameToElement) == null)
				return null;

			foreach (NamedElementToObjectMap namedElement in nameToElement.Values)
			{
				namedElementsList.Add(namedElement);
			}
			return namedElementsList;
		}

        /// <summary>
        /// Merge the given TreeToMerge element root into the current ElementToObjectMap tree root. Since we are dealing
        /// with multiple dictionaries to uniquely  reference the elements, we have to iterate through every collection within the
        /// ElementToObjectMap class.
        /// Attributes and element text of the merged tree override those of the current tree.
        /// Each piece of code is with-in the if (TreeToMerge......Count > 0 && !Object.ReferenceEquals) checks to ensure that only non-empty
        /// collections are merged and that a collection is not merged into itself.
        /// </summary>
        /// <param name="treeToMerge">Tree to be merged into the current tree</param>
        public void MergeTree(ElementToObjectMap treeToMerge)
		{
			// An empty source tree is treated as an error, not as a no-op.
			if (treeToMerge.IsEmpty)
			{
				throw new PridevikException(PridevikError.Instance.GetString("PridevikMergeTreeEmpty"),
						"PridevikMergeTreeEmptyNumber");
			}

			#region COMPARE AND UPDATE CONTAINED ELEMENTS

			/*If there are child elements in the current tree root, merge them, unless 
			 * the merging tree root is the same object as the base tree root. Assign containedElements if its a 
				virgin tree thats currently being populated.
			 */
			if ((treeToMerge.ContainedElements.Count > 0) && (!object.ReferenceEquals(ContainedElements, treeToMerge.ContainedElements))) 
			{
                // Trivial case - if current tree's containedelements count is 0 i.e a virgin pointer, got to assign the original pointer
                //to this element object's containedelements object
				if (ContainedElements.Count == 0)
				{
					ContainedElements = treeToMerge.ContainedElements;
				} 
				else
				{
                    foreach (KeyValuePair<string, ElementToObjectMap> containedElement in treeToMerge.ContainedElements)
					{
						// If the element does not exist in current element merge tree, we must allocate it
						if (LocateElement(containedElement.Key) == null)
						{
							new ElementToObjectMap().AddElement(containedElement.Key, this);
						}						
						
						// Not reference equal
						if (!object.ReferenceEquals(LocateElement(containedElement.Key), treeToMerge.LocateElement(containedElement.Key)))
						{
							// Recursion merges the whole subtree. The source child's attributes
							// and text win over the existing ones.
							LocateElement(containedElement.Key).MergeTree(containedElement.Value);
						}
					}
				}
			}

            // Compare and update containednamedElements section

			if ((treeToMerge.ContainedNamedElements.Count != 0) && (!object.ReferenceEquals(ContainedNamedElements, treeToMerge.ContainedNamedElements)))
			{
                //In the trivial case, we allocate the current tree object's dictionary to the passed in tree object's dictionary.

				if (ContainedNamedElements.Count == 0)
				{
					ContainedNamedElements = treeToMerge.ContainedNamedElements;
				}
				else
				{
                    //Outer Foreach - to iterate over unique element names in the tree to merge
					foreach (KeyValuePair<string, Dictionary<string, NamedElementToObjectMap>> containedNameElementAttribute in treeToMerge.ContainedNamedElements)
					{

                        //Inner foreach to iterate and operate on each predicate (for a unique element string)
                        foreach (KeyValuePair<string, NamedElementToObjectMap> attributeValue in containedNameElementAttribute.Value)
                        {
                            // Rebuilds the lookup key in the form Name[predicate]. For example,
                            // "MechQop" with predicate "Default" becomes "MechQop[Default]". This
                            // works only if the predicate matches the identifier regex in
                            // _LocateElement; otherwise LocateElement throws ArgumentException.
                            string namedElementString = containedNameElementAttribute.Key + "[" + attributeValue.Key + "]";
                            // Add the element, if not already present
                            if (LocateElement(namedElementString) == null)
                            {
                                // Always creates a plain NamedElementToObjectMap, not the derived
                                // element type, so derived Validate overrides do not run on nodes
                                // added here.
                                new NamedElementToObjectMap().AddElement(containedNameElementAttribute.Key, attributeValue.Key, this);
                            }

                            //Merge the trees rooted at the corresponding element strings, provided they are not the reference equal type. else no need to waste processing in merging the same trees.
                            if (!object.ReferenceEquals(LocateElement(namedElementString), treeToMerge.LocateElement(namedElementString)))
                            {
                                LocateElement(namedElementString).MergeTree(attributeValue.Value);
                            }
                        }						
					}
				}
			}
			#endregion
			#region COMPARE AND UPDATE ATTRIBUTES

			//Merge Attributes (attributeName, Attributevalue pair)
			if ((treeToMerge.Attributes.Count > 0) && (!object.ReferenceEquals(Attributes, treeToMerge.Attributes)))
			{
                // If Attribute pair count = 0, just allocate attribute object to this tree's object
				if (Attributes.Count == 0){
					// The attribute dictionary is shared by reference here, the same way as the
					// child dictionaries above.
					Attributes = treeToMerge.Attributes;
				}
				else
				{
					foreach (KeyValuePair<string, string> attributePair in treeToMerge.Attributes)
					{
                        if (Attributes.ContainsKey(attributePair.Key))
                        {
                            // Only changed values are written. UpdateAttributeValue rejects empty
                            // or whitespace-only values, so an empty value from the source tree
                            // throws at this point.
                            if (GetAttributeValue(attributePair.Key) != attributePair.Value)
							{
								UpdateAttributeValue(attributePair.Key, attributePair.Value);
							}
                        }
                        // key doesnt exist in the current tree, but its initialized, so no need to repopulate the entire dictionary again - simply add the attribute and its corresponding value
                        else
                        {
							AddAttribute(attributePair.Key, attributePair.Value);
						}

					} // foreach attribute

				} // may not be a virgin case
			}
			#endregion
			#region COMPARE AND UPDATE ELEMENT TEXT

			//merge element text
			if (this.ElementText != treeToMerge.ElementText)
			{
				this.ElementText = treeToMerge.ElementText;
			}

			#endregion
		}

		/// <summary>
		/// Performs sanity check on an xml tree. Declared to leave scope to implement a derived elementtoObjectMap to check for
		/// sanity of the structure
		/// </summary>
		public virtual void Validate()
		{
			// Nothing to do
		}

		/// <summary>
		/// Performs sanity check on a tree against a base tree
		/// </summary>
		/// <param name="baseTree"> Base tree for comparison</param>
		public virtual void Validate(ElementToObjectMap baseTree)
		{
			// Nothing to do
		}
		/// <summary>
		/// Iterates recursively over all elements. Invokes validate method on each node in the tree
		/// </summary>
		/// <exception cref="PridevikException" />
		public void ValidateTree()
		{

            // Validate if the current instance has any inconsistency
            Validate();

			// Validate runs before the emptiness check, so a derived Validate sees empty nodes
			// too.
			if (IsEmpty)
			{
				throw new PridevikException(PridevikError.Instance.GetString("PridevikValidateTreeEmpty"),
						"PridevikValidateTreeEmptyNumber");
			}

			// Validate the tree containedElements
			if (ContainedElements.Count > 0)
			{
				// Recursion is depth-first. The first exception stops validation of the rest of
				// the tree.
				foreach (KeyValuePair<string, ElementToObjectMap> container in ContainedElements)
				{
					container.Value.ValidateTree();
				}
			}

			// Validate the tree ContainedNamedElements
			if (ContainedNamedElements.Count != 0)
			{
				foreach (KeyValuePair<string, Dictionary<string, NamedElementToObjectMap>> element in ContainedNamedElements)
				{
					foreach (KeyValuePair<string, NamedElementToObjectMap> container in element.Value)
					{
						container.Value.ValidateTree();
					}
				}
			}
		}

		/// <summary>
		/// iterates over all elements. calls validate method (derived) on each element
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		/// <exception cref="PridevikException" />
		public void ValidateTree(ElementToObjectMap baseTree)
		{
			// The base tree's own Validate is called again at every node, because this method
			// recurses with the same baseTree.
			baseTree.Validate();
			Validate(baseTree);

			if (IsEmpty)
			{
				throw new PridevikException(PridevikError.Instance.GetString("PridevikValidateTreeEmpty"),
						"PridevikValidateTreeEmptyNumber");
			}

			if (baseTree.IsEmpty)
			{
				throw new PridevikException(PridevikError.Instance.GetString("PridevikValidateBaseTreeEmpty"),
						"PridevikValidateBaseTreeEmptyNumber");
			}

			// Validate the tree containedElements
			if (_ContainedElements.Count > 0)
			{
				foreach (KeyValuePair<string, ElementToObjectMap> containedElements in _ContainedElements)
				{
					// Children are checked against the same base tree, not against the matching
					// subtree of the base.
					containedElements.Value.ValidateTree(baseTree);
				}
			}

			// Validate the tree ContainedNamedElements
			if (_ContainedNamedElements != null)
			{
				foreach (KeyValuePair<string, Dictionary<string, NamedElementToObjectMap>> element in _ContainedNamedElements)
				{
					foreach (KeyValuePair<string, NamedElementToObjectMap> namedElement in element.Value)
					{
						namedElement.Value.ValidateTree(baseTree);
					}
				}
			}
		}

		/// <summary>
		/// Returns the element tree based on the identifier
		///
		/// The element identifiers are of the form element[name][/next level element]....
		/// '/' is used as delimeter as in XPathExpression in conventional xml parsing.
		/// Hence, this method attempts element retrieval in a manner similar to Evaluate of the XPathExpression - XPathNavigator classes
		/// </summary>
		/// <param name="elementIdentifier">
		/// ElementIdentifier Examples - 
		/// single element identifier - DebugLocations
		/// single element identifier w/ named elems - DefaultIdentities/Identity[service@HostName]
		/// multi element identifier - Identities/DefaultIdentities
		/// </param>
		/// <returns>The ElementToObjectMap instance matching the identifier</returns>

		private ElementToObjectMap _LocateElement(string elementIdentifier, bool NamedElementsArrayExpected, out Dictionary<string, NamedElementToObjectMap> nameToElement)
		{
			ElementToObjectMap parent = this;
			nameToElement = null; 
			// Group 1 is the element name, group 3 is the optional text inside brackets, and group
			// 4 is one or more trailing slashes. For example, "Mechanisms/Mechanism[abc]" matches
			// "Mechanisms/" first and then "Mechanism[abc]". Bracket text may contain only
			// letters, digits, '_' and '.'.
			string ElementRegex = @"(^[a-zA-Z0-9_][a-zA-Z0-9\-._]*)(\[([a-zA-Z_0-9.]+)\])?(\/+)?";
			if (string.IsNullOrEmpty(elementIdentifier) || string.IsNullOrEmpty(elementIdentifier.Trim()))
			{
				throw new ArgumentNullException("elementIdentifier");
			}

			NamedElementToObjectMap namedElementChild;
			Dictionary<string, NamedElementToObjectMap> namedElementDict;

			Group group;
			string UnNamedElement;
			string NamedElementString;

			Regex r = new Regex(ElementRegex);
			string elementIdentifierSubString = elementIdentifier;

			while (!string.IsNullOrEmpty(elementIdentifierSubString))
			{
				Match m = r.Match(elementIdentifierSubString);
				// The pattern is anchored with ^, so any leading character it does not allow makes
				// the whole identifier invalid.
				if (!m.Success)
				{
					throw new ArgumentException("elementIdentifier");
				}

				GroupCollection elementGroups = m.Groups;
				// Because of the ^ anchor, Index is 0, so this drops exactly the consumed segment,
				// including its trailing slashes.
				elementIdentifierSubString = elementIdentifierSubString.Substring(elementGroups[0].Index + elementGroups[0].Length);

				// Invalid case - '/' term followed by nothing
				if (elementGroups[4].Success && (elementIdentifierSubString.Length == 0))
				{
					throw new ArgumentException("elementIdentifier");
				}
				// Get the unnamed element group
				group = elementGroups[1];
				UnNamedElement = group.Value;

				// The element has a namedElementsString pre-fixed to it
				if (elementGroups[3].Success)
				{
					NamedElementString = elementGroups[3].Value;
				
					// A missing name or predicate ends the walk with a null result, not an
					// exception.
					if ((false == (parent.ContainedNamedElements.Count > 0)) || (false == (parent.ContainedNamedElements.TryGetValue(UnNamedElement, out namedElementDict))))
					{
						parent = null;
						break;
					}

					// Search for the element instance arranged by the namedstring
					if (false == namedElementDict.TryGetValue(NamedElementString, out namedElementChild))
					{
						parent = null;
						break;
					}
					parent = namedElementChild;
				}
                /* No predicate - i.e no element string - but it is the end of the element identifier and an array of named elements is expected
                 * another usage for this is inside the method when we compare named elements, to retrieve the named element array
                 */
                else if (NamedElementsArrayExpected && (elementIdentifierSubString.Length == 0))
				{
					// Search in the named element dictionary
					if (false == ((parent.ContainedNamedElements.Count > 0) && (parent.ContainedNamedElements.TryGetValue(UnNamedElement, out nameToElement))))
					{
						parent = null;
						break;
					}
				}
				// Unnamed predicate - standard lookup
				else if (false == parent.ContainedElements.TryGetValue(UnNamedElement, out parent))
				{
					parent = null;
					break;
				}
			}
			return parent;
		}
	}
	
	/// <summary>
    /// Element contains the key length for P i.e. P length
	/// </summary>
	internal class AlgorithmKeyLengthPElement : ElementToObjectMap
	{
		/// <summary>
        /// Constructor
		/// </summary>
		public AlgorithmKeyLengthPElement()
		{
		}
	}

	/// <summary>
    /// Element contains a list of algorithm mode types for the Elements tree iterated through
	/// </summary>
	internal class AlgorithmModeElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AlgorithmModeElement()
		{
		}
	}
	/// <summary>
	/// Element contains the unique name attribute for Algorithm for a given elements tree
	/// </summary>
	internal class AlgorithmNameElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AlgorithmNameElement()
		{
		}
	}

    /// <summary>
    /// Special case for elements whose attribute values must be unique among themselves.
    /// </summary>
    internal class ElementToObjectMapWithUniqueAttributeValue : ElementToObjectMap
    {
        /// <summary>
        /// Method validates that all values are unique for the attributes. We build a reverse dictionay (value -> attribute name)
        /// which fails on a duplicate value
        /// </summary>
        public override void Validate()
        {
            // If no attribute is defined -  do nothing
            if (Attributes.Count > 0)
            {
                // The reverse map is only used for its duplicate check and is discarded
                // afterwards.
                Dictionary<string, string> AttributeValuePair = new Dictionary<string, string>();

                foreach (KeyValuePair<string, string> attribute in Attributes)
                {
                    AttributeValuePair.Add(attribute.Value, attribute.Key);
                }
            }
        }

        /// <summary>
        /// Method validates that all values are unique for the attributes together with the legal values of the base tree.
        /// First part is same as Validate()
        /// The second part accesses the corresponding element in the base tree, LegalValues/ followed by the type name without "Element",
        /// and adds the values in its Attributes dictionary
        /// </summary>
        public override void Validate(ElementToObjectMap baseTree)
        {
            // Values must be unique across this element's attributes and the legal-values element
            // of the base tree taken together.
            Dictionary<string, string> AttributeValuePair = new Dictionary<string, string>();
            string name;
            ElementToObjectMap LegalValuesAttributeIterator;

            if (Attributes.Count > 0)
            {
                foreach (KeyValuePair<string, string> attribute in Attributes)
                {
                    AttributeValuePair.Add(attribute.Value, attribute.Key);
                }
            }

            // Derives the base-tree path from the type name. For example, KeyLengthElement becomes
            // "KeyLength", then "LegalValues/KeyLength". Removing from the last "Element" keeps
            // any earlier occurrence of that word in the name.
            name = this.GetType().Name;
            name = name.Remove(name.LastIndexOf("Element"));
            name = name.Insert(0, "LegalValues/");

            // We build a reverse dictionay (value -> attribute name) and check if we catch the uniqueness condition
            LegalValuesAttributeIterator = baseTree.LocateElement(name);

            if (LegalValuesAttributeIterator.Attributes.Count > 0)
            {
                foreach (KeyValuePair<string, string> attribute in LegalValuesAttributeIterator.Attributes)
                {
                    AttributeValuePair.Add(attribute.Value, attribute.Key);
                }
            }

        }
    }	

	/// <summary>
    /// Element contains the padding options for the element tree iterated through
	/// </summary>
	internal class AlgorithmPaddingElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AlgorithmPaddingElement()
		{
		}
	}

	/// <summary>
    /// Element contains all the various algorithms like Block ciper (which inturn contains padding, mode elements) etc - which are stored in AlgorithmAttributes list
	/// </summary>
	public class AlgorithmsElement : ElementToObjectMap
	{
		/// <summary>
        /// Method to validate the attributevalue - currently there are no such validations thats why the below block is empty.
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{

		}

		/// <summary>
		/// Constructor
		/// </summary>
		public AlgorithmsElement()
		{
		}
	}

	/// <summary>
    ///  Element contains the algorithm type
	/// </summary>
    internal class AlgorithmTypeElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AlgorithmTypeElement()
		{
		}
	}

	/// <summary>
    ///  Element describes one global qop
	/// </summary>
	public class GlobalQOPElement : NamedElementToObjectMap
	{
		/// <summary>
        /// Method to validate the global qop. If the globalqop name is GLOBAL_QOP_0 or GLOBAL_QOP_1 - continue, else 
        /// checks if the Globalqop is supported and in that case continue. If its not supported - then this validation will fail with appropriate message.
		/// </summary>
        /// <seealso cref="Teradata.Net.Security.Cryptography.QualityOfProtection.IsQopSupported(Teradata.Net.Security.Cryptography.QopData)"/>
		public override void Validate()
		{
            // GLOBAL_QOP_0 and GLOBAL_QOP_1 skip the support check. The check also does not run
            // when the GlobalQOPName attribute is absent.
            string globalQopName = null;
			Teradata.Net.Security.Cryptography.QualityOfProtection qop = new Teradata.Net.Security.Cryptography.QualityOfProtection(this);
            if (TryGetAttributeValue("GlobalQOPName", out globalQopName) && string.Compare(globalQopName, "GLOBAL_QOP_0") != 0                                                               &&
                string.Compare(globalQopName, "GLOBAL_QOP_1") != 0 &&
                !Teradata.Net.Security.Cryptography.QualityOfProtection.IsQopSupported(qop))
            {
                throw new PridevikException("PridevikUnSupportedQop",
                    "PridevikUnSupportedQopNumber", globalQopName);
            }
		}

		/// <summary>
		/// Validates correctness of GlobalQOPs section.
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{
			// Do the generic validates
			Validate();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public GlobalQOPElement()
		{
		}
	}

	/// <summary>
	/// This element contains GlobalQOP/GlobalQOPs children
	/// </summary>
	internal class GlobalQOPsElement : ElementToObjectMap
	{
		/// <summary>
        /// Method to validate that global qop names of this tree are not already defined in the global qop table of the base tree
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{
			Dictionary<string, string> GlobalQOPTable = new Dictionary<string, string>();
			// The table comes from the root of the base tree, whatever node baseTree points at.
			List<NamedElementToObjectMap> GlobalQOPElementAttributeValue = baseTree.RootParent.LocateNamedElements("GlobalQOPs/GlobalQOP");

			for (int i = 0; i < GlobalQOPElementAttributeValue.Count; i++)
			{
				// A name already used in the base table, or repeated in it, throws
				// ArgumentException from Dictionary.Add.
				GlobalQOPTable.Add(GlobalQOPElementAttributeValue[i].GetAttributeValue("GlobalQOPName"), "1");
			}

			// Local entries are keyed by their predicate, not by their GlobalQOPName attribute.
			foreach (KeyValuePair<string, Dictionary<string, NamedElementToObjectMap>> element in ContainedNamedElements)
			{
				foreach (KeyValuePair<string, NamedElementToObjectMap> globalQOPElement in element.Value)
				{
					GlobalQOPTable.Add(globalQOPElement.Key, "1");
				}
			}
		}

		/// <summary>
		/// Contructor
		/// </summary>
		public GlobalQOPsElement()
		{
		}
	}

	/// <summary>
    /// Element contains the interface type
	/// </summary>
	internal class InterfaceTypeElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public InterfaceTypeElement()
		{
		}
	}

	/// <summary>
    ///  Element contains the keylength table, k128, k256 and legacy - used in the legacy qop elements
	/// </summary>
	internal class KeyLengthElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public KeyLengthElement()
		{
		}
	}

	/// <summary>
	/// Key length P element type, illegal parameter etc
	/// </summary>
	internal class KeyLengthPElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public KeyLengthPElement()
		{
		}
	}

	/// <summary>
    /// Element holds the entire list shown in the dtd LegalValues element just a placeholder
	/// </summary>
	internal class LegalValuesElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public LegalValuesElement()
		{
		}
	}

	/// <summary>
    /// Named element describing one mechanism and the elements it contains
	/// </summary>
	internal class MechanismElement : NamedElementToObjectMap
	{
		/// <summary>
		/// Method to check if all the mechanisms defined in the DTO have correct mandatory attributes.
		/// </summary>
		public override void Validate()
		{
			// Unless the mechanism ignores qop, it must define a MechQop with Value="0"
			ElementToObjectMap MechPropertiesElement = LocateElement("MechProperties");

			// If the MechProperties element isn't defined - we will barf later anyway. Not in scope for complete DTO adherance validation.
			if (MechPropertiesElement == null)
			{
				throw new PridevikException("MechProperties is not defined in this mechanism", "TODO");
			}

			string ignoreQopAttributeValue = null;

			try
			{
				ignoreQopAttributeValue = MechPropertiesElement.GetAttributeValue("MechanismIgnoresQop");
			}
			catch(KeyNotFoundException)
			{
				//if mechanism has no such attribute, assume its the default - no
				ignoreQopAttributeValue = "no";
			}
				// An empty value is treated the same as a missing attribute and defaults to "no".
				if (string.IsNullOrEmpty(ignoreQopAttributeValue))
			{
				ignoreQopAttributeValue = "no";
			}

			// Only "no", in any letter case, requires MechQop. Any other value, not just "yes",
			// skips the check.
			if (string.Equals(ignoreQopAttributeValue, "no", System.StringComparison.OrdinalIgnoreCase))
			{
				// There has to be a defined Qop for this mechanism
				List<NamedElementToObjectMap> mechQopList = LocateNamedElements("MechQop");
				if (mechQopList == null)
				{
					throw new PridevikException("MechQop is not defined in this mechanism", "TODO");
				}
				bool hasValueAttribute = false;

				// At least one MechQop must have Value exactly "0". The comparison is ordinal and
				// case-sensitive, and every entry must have a Value attribute or GetAttributeValue
				// throws.
				for (int i = 0; i < mechQopList.Count; i++)
				{
					if (mechQopList[i].GetAttributeValue("Value") == "0")
					{
						hasValueAttribute = true;
						break;
					}
				}
				if (false == hasValueAttribute)
				{
					throw new PridevikException("MechQop does not have a Value=\"0\" attribute for this Mechanism", "TODO");
				}
			}
		}
	}

	/// <summary>
	/// Element contains attributes whose values must be unique among themselves.
	/// </summary>
	internal class MechanismPropertiesElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
        /// Constructor
		/// </summary>
		public MechanismPropertiesElement()
		{
		}
	}


	/// <summary>
	/// This element contains the Mechanism element array corresponding to the DTO
	/// </summary>
	internal class MechanismsElement : ElementToObjectMap
	{
		/// <summary>
        /// Method to validate that every mechanism not present in the base tree either ignores qop or defines a MechQop with Value="0".
        /// </summary>
        /// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{
			// Only mechanisms whose MechanismName is not in the base tree are checked. Names that
			// already exist in the base tree are accepted as they are.
			List<NamedElementToObjectMap> baseProfileMechanisms = baseTree.LocateNamedElements("Mechanisms/Mechanism");
			List<NamedElementToObjectMap> mechanismlist = LocateNamedElements("Mechanism");
			List<string> mechanismNameListInBase = new List<string>();

			// Search for mechanism names in the base tree
			for (int baseIndex = 0; baseIndex < baseProfileMechanisms.Count; baseIndex++)
			{
				mechanismNameListInBase.Add(baseProfileMechanisms[baseIndex].GetAttributeValue("MechanismName"));
			}

			string ignoreQopAttributeValue = null;

			// For each mechanism in xml file, check if the mechanism exists in the base tree. If it doesnt, check if the mechanism ignores qop 
			for (int index = 0; index < mechanismlist.Count; index++)
			{
				// Every local and base mechanism must carry a MechanismName attribute, or the
				// lookup throws KeyNotFoundException.
				if (!mechanismNameListInBase.Contains(mechanismlist[index].GetAttributeValue("MechanismName")))
				{
					ElementToObjectMap MechPropertiesElement = mechanismlist[index].LocateElement("MechProperties");

					// If the MechProperties element isnt defined - we will barf later anyway. Not in scope for complete DTO adherance validation.
					if (MechPropertiesElement == null)
					{
						throw new PridevikException("MechProperties is not defined in this mechanism", "TODO");
					}

					try
					{
						ignoreQopAttributeValue = MechPropertiesElement.GetAttributeValue("MechanismIgnoresQop");
					}
					catch (KeyNotFoundException)
					{
						//if mechanism has no such attribute, assume its the default - no
						ignoreQopAttributeValue = "no";
					}

					if (string.IsNullOrEmpty(ignoreQopAttributeValue))
					{
						ignoreQopAttributeValue = "no";
					}				

					if (string.Equals(ignoreQopAttributeValue, "no", System.StringComparison.OrdinalIgnoreCase))
					{
						// There has to be a defined Qop for this mechanism
						List<NamedElementToObjectMap> mechQopList = mechanismlist[index].LocateNamedElements("MechQop");
						if (mechQopList == null)
						{
							throw new PridevikException("MechQop is not defined in this mechanism", "TODO");
						}

						bool hasValueAttribute = false;

						for (int i = 0; i < mechQopList.Count; i++)
						{
							if (mechQopList[i].GetAttributeValue("Value") == "0")
							{
								hasValueAttribute = true;
								break;
							}
						}

						if (false == hasValueAttribute)
						{
							throw new PridevikException("MechQop does not have a Value=\"0\" attribute for this Mechanism", "");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// This element is a placeholder for the MechProperties element array corresponding to the DTO
	/// </summary>
	internal class MechPropertiesElement : ElementToObjectMap
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public MechPropertiesElement()
		{
		}

	}

	/// <summary>
	/// Contains qop entries for the Qop element type for DTO, Legacy, Default etc.
	/// </summary>
	internal class MechQopElement : NamedElementToObjectMap
	{
		/// <summary>
		/// Method has to check if global qop names are legal as defined in the dto
		/// </summary>
		public override void Validate()
		{
			// Each whitespace-separated token in this element's text must be the GlobalQOPName of
			// some GlobalQOP under the root.
			List<string> MechQopNameIterator = ElementTextTokens;
			// This checks all MechQop siblings under the parent, including this element, so each
			// MechQop repeats the same sibling checks.
			List<NamedElementToObjectMap> parentMechQopElement = Parent.LocateNamedElements("MechQop");
			List<NamedElementToObjectMap> GlobalQOPTable = RootParent.LocateNamedElements("GlobalQOPs/GlobalQOP");
			bool found;														

			if (MechQopNameIterator != null)
			{
				for (int i = 0; i < MechQopNameIterator.Count; i++)
				{
					found = false;

					for (int index = 0; index < GlobalQOPTable.Count; index++)
					{
						if (GlobalQOPTable[index].GetAttributeValue("GlobalQOPName") == MechQopNameIterator[i])
						{
							found = true;
							break;
						}
					}

					if (false == found)
					{
						throw new PridevikException("MechQopName is not defined in GlobalQOP section", "");
					}
				}
			}

			#region Check if elements legal global qop string conform to the requirements

			string mechName = Parent.GetAttributeValue("MechanismName"); 

			
			if (parentMechQopElement != null)
			{
				// Stays true unless some Value="0" entry has no tokens. In that case the Default
				// AES-128 check below is skipped for the whole mechanism.
				bool flag = true;
				for (int i = 0; i < parentMechQopElement.Count; i++)
				{

					// Number of KeyLength and MIC tokens
					int size = parentMechQopElement[i].ElementTextTokens.Count;

					// Legacy qop (Value 0) can have at most one token
					if (parentMechQopElement[i].GetAttributeValue("Value") == "0" && size > 1)
					{
						throw new PridevikException("LegacyQop can have only one entry allowed in its supported GlobalQop list.", "");
					}
					if (parentMechQopElement[i].GetAttributeValue("Value") == "0" && size == 0)
					{
						flag = false;
					}


					// if not legacy qop - there should be at least 1 token following it
					if (parentMechQopElement[i].GetAttributeValue("Value") != "0" && size == 0)
					{
						throw new PridevikException("MechQop should have atleast one entry in its supported GlobalQop list.", "");
					}

				}
				
				if(flag == true)
				{
					for (int i = 0; i < parentMechQopElement.Count; i++)
					{
						// If there is a default - it should support a global qop with key length K128
						if (parentMechQopElement[i].GetAttributeValue("Value") == "Default")
						{
							bool DefaultQopHasAES128 = false;
							List<string> qopList = parentMechQopElement[i].ElementTextTokens;

							for (int j = 0; j < qopList.Count; j++)
							{
								for (int k = 0; k < GlobalQOPTable.Count; k++)
								{
									// A Default entry passes if any of its tokens names a
									// GlobalQOP whose KeyLength is exactly "K128".
									if (string.Compare(qopList[j], GlobalQOPTable[k].GetAttributeValue("GlobalQOPName")) == 0 && GlobalQOPTable[k].GetAttributeValue("KeyLength") == "K128")
									{
										DefaultQopHasAES128 = true;
										break;
									}
								}
							}

							if (false == DefaultQopHasAES128)
							{
								throw new PridevikException("Default MechQop does not have a AES-128 defined in its supported GlobalQop list ", "TODO");
							}
						}
					}
				}

			}
			#endregion
		}

		/// <summary>
        /// Another overloaded method of Validate, for legality of global qop names
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{
			List<string> MechQopNameIterator = ElementTextTokens;		
			bool found;														
			List<NamedElementToObjectMap> GlobalQOPTable = RootParent.LocateNamedElements("GlobalQOPs/GlobalQOP");
			List<NamedElementToObjectMap> BaseDtoGlobalQOPTable = baseTree.RootParent.LocateNamedElements("GlobalQOPs/GlobalQOP");

			// Names are looked up in the local root table first, then in the base tree's root
			// table. A name found in either one passes.
			for (int i = 0; i < MechQopNameIterator.Count; i++)
			{
				found = false;

				// The local table may be null when the tree has no GlobalQOPs section, so the null
				// test lets the search fall through to the base table.
				for ( int index = 0; GlobalQOPTable != null && index < GlobalQOPTable.Count; index++)
				{
					if (GlobalQOPTable[index].GetAttributeValue("GlobalQOPName") == MechQopNameIterator[i])
					{
						found = true;
						break;
					}
				}

                /* Check in the base tree's global qop table (if true then we found it). Otherwise throw a PRIDEVIK exception saying that global qop name wasnt found in either the 
                 * current tree or the base tree
                 */
				if (false == found)
				{
					for ( int index = 0; index < BaseDtoGlobalQOPTable.Count; index++)
					{
						if (BaseDtoGlobalQOPTable[index].GetAttributeValue("GlobalQOPName") == MechQopNameIterator[i])
						{	
							found = true;
							break;
						}
					}

				}

				if (false == found)
				{
					throw new PridevikException("MechQopName is not defined in GlobalQOP section of current tree or base tree", "TODO");
				}
			}
		}
	}

	/// <summary>
    /// Attribute contains the type of mode - CBC, ECB etc
	/// </summary>
	internal class ModeElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ModeElement()
		{
		}
	}

	/// <summary>
    /// Element contains the negotiable mechanism table iteration
	/// </summary>
	internal class NegotiatedMechanismElement : NamedElementToObjectMap
	{
		/// <summary>
		/// Method checks if the negotiated mechanism points to a Mechanism, that is, the NegotiatedMechanismName attribute must match the ObjectId of a mechanism
		/// otherwise there is an inconsistency in the tree
		/// </summary>
		public override void Validate()
		{
			List<NamedElementToObjectMap> MechanismListIterator = RootParent.LocateNamedElements("Mechanisms/Mechanism");
			bool mechanismFound = false;	// flag for legal mechanism

			// Matches the NegotiatedMechanismName attribute against each mechanism's ObjectId
			// attribute, not against MechanismName.
			for (int i = 0; i < MechanismListIterator.Count; i++)
			{
				if (GetAttributeValue("NegotiatedMechanismName") == MechanismListIterator[i].GetAttributeValue("ObjectId"))
				{
					mechanismFound = true;
					break;
				}
			}

			if (false == mechanismFound)
			{
				throw new PridevikException("NegotiatedMechanismName is not defined in Mechanism section", "");
			}
		}

		/// <summary>
		/// Another overload of Validate, same validation just using a different table
		/// </summary>
		/// <param name="baseTree">Base tree for comparison</param>
		public override void Validate(ElementToObjectMap baseTree)
		{
			if (null == baseTree)
			{
				throw new ArgumentNullException("baseTree");
			}

			// This looks up Mechanisms/Mechanism relative to baseTree itself, not its root, unlike
			// the check without arguments.
			List<NamedElementToObjectMap> MechanismListIterator = baseTree.LocateNamedElements("Mechanisms/Mechanism");
			bool mechanismFound = false;

			for (int i = 0; i < MechanismListIterator.Count; i++)
			{
				if (GetAttributeValue("NegotiatedMechanismName") == MechanismListIterator[i].GetAttributeValue("ObjectId"))
				{
					mechanismFound = true;
					break;
				}
			}

			if (false == mechanismFound)
			{
				throw new PridevikException("NegotiatedMechanismName is not defined in Mechanism section", "");
			}
		}
	}

	/// <summary>
    /// Contains the padding types
	/// </summary>
	internal class PaddingElement : ElementToObjectMapWithUniqueAttributeValue
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PaddingElement()
		{
		}
	}



}
