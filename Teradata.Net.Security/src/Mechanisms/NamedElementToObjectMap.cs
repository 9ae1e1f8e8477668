using System;
using System.Collections.Generic;

namespace Teradata.Net.Security.Mechanisms
{
    /// <summary>
    /// A map element with a Name that is stored under a parent, grouped by element type.
    /// </summary>
    public class NamedElementToObjectMap : ElementToObjectMap
    {
        private String _Name;

        //
        // Public Methods
        //
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Whitespace-only strings are rejected the same way as null. Names only need to be unique
        /// within one element type, so the same name can appear under two different types.
        /// </summary>
        public virtual void AddElement(String element, String elementName, ElementToObjectMap parentElementObject)
        {
            // Validate Input
            if ((element == null) || (element.Trim().Length == 0))
            {
                throw new ArgumentNullException("element");
            }
            if ((elementName == null) || (elementName.Trim().Length == 0))
            {
                throw new ArgumentNullException("elementName");
            }
            if (parentElementObject == null)
            {
                throw new ArgumentNullException("parentElementObject");
            }
            
            // If this is the first time that the parentElementObject has
            // contained a Child of type element, add a new Dictionary to
            // hold the Children, grouped by element
            if (!parentElementObject.ContainedNamedElements.ContainsKey(element))
            {
                Dictionary<string, NamedElementToObjectMap> elementDictionary = new Dictionary<string, NamedElementToObjectMap>();
                parentElementObject.ContainedNamedElements.Add(element, elementDictionary);
            }

            // Validate that elementName is unique within the Parent element type
            Dictionary<string, NamedElementToObjectMap> containedChildren = parentElementObject.ContainedNamedElements[element];
            NamedElementToObjectMap containedChild;
            if (containedChildren.TryGetValue(elementName, out containedChild))
            {
                throw new ArgumentException("elementName already Exists");
            }
        
            // Parent is valid
            containedChildren.Add(elementName, this);
            Parent = parentElementObject;
        }

        public override void Validate()
        {
        }
    }
}
