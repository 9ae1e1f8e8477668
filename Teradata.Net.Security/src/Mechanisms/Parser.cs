using System;
using System.IO;
using System.Resources;
using System.Xml;
using Teradata.Net.Security.Mechanisms;

namespace Teradata.Net.Security.Mechanisms
{
	/// <summary>
	/// Builds an ElementToObjectMap tree from an embedded XML resource, creating one object per XML
	/// element by reflection through the TdatAssembly it is given.
	/// </summary>
	public sealed class Parser
	{
			private TdatAssembly _TdAssembly;
			public Parser ()
			{
			}
			/// <summary>
			/// Parses the whole resource. Any failure inside parsing is wrapped in a
			/// PridevikException, and the reader is closed whatever happens.
			/// </summary>
			public ElementToObjectMap ParseFile (string libraryResource, TdatAssembly tdAssembly)
			{
					if (string.IsNullOrEmpty (libraryResource) || libraryResource.Trim ().Length == 0) {
							throw new ArgumentNullException ("libraryResource");
					}
					if (tdAssembly == null) {
							throw new ArgumentNullException ("tdAssembly");
					}
				
					// This is stored in a field because ParseXml creates every element object
					// through it. Each call replaces the assembly set used by the one before.
					_TdAssembly = tdAssembly;
					ElementToObjectMap outermostElement = new ElementToObjectMap ();
					// GetResourceStream throws a PridevikException when no added assembly holds the
					// resource. This call sits outside the try, so that exception is not wrapped.
					Stream resourceStream = tdAssembly.GetResourceStream (libraryResource);
					XmlReaderSettings xmlSettings = new XmlReaderSettings ();
					XmlReader reader = XmlReader.Create (resourceStream, xmlSettings);
					try {
							ParseXml (reader, outermostElement);
					} catch (Exception e) {
							PridevikException xmlParseException = new PridevikException (PridevikError.Instance.GetString ("PridevikParseXmlError"), "PridevikParseXmlErrorNumber", e);
							throw xmlParseException;
					} finally {
							if (reader != null) {
									reader.Close ();
							}
					}
				
					return outermostElement;
			}
			/// <summary>
			/// Parses only the subtree of the first element named startingElement, so the outer
			/// document is never mapped.
			/// </summary>
			public ElementToObjectMap ParseFile (string libraryResource, string startingElement, TdatAssembly tdAssembly)
			{
					if (string.IsNullOrEmpty (libraryResource) || libraryResource.Trim ().Length == 0) {
							throw new ArgumentNullException ("libraryResource");
					}
					if (string.IsNullOrEmpty (startingElement) || startingElement.Trim ().Length == 0) {
							throw new ArgumentNullException ("startingElement");
					}
					if (tdAssembly == null) {
							throw new ArgumentNullException ("tdAssembly");
					}
				
					_TdAssembly = tdAssembly;
					ElementToObjectMap outermostElement = new ElementToObjectMap ();
					Stream resourceStream = tdAssembly.GetResourceStream (libraryResource);
					XmlReaderSettings xmlSettings = new XmlReaderSettings ();
					XmlReader reader = XmlReader.Create (resourceStream, xmlSettings);
					// If startingElement is never found, the reader ends at EOF. ReadSubtree then
					// throws InvalidOperationException, which is caught below and wrapped as a
					// parse error.
					reader.ReadToFollowing (startingElement);
					try {
							// The outer reader is replaced, so only the subtree reader is closed
							// in the finally block.
							reader = reader.ReadSubtree ();
					} catch (InvalidOperationException e) {
							PridevikException xmlParseException = new PridevikException (PridevikError.Instance.GetString ("PridevikParseXmlError"), "PridevikParseXmlErrorNumber", e);
							throw xmlParseException;
					}
					try {
							ParseXml (reader, outermostElement);
					} catch (Exception e) {
							PridevikException xmlParseException = new PridevikException (PridevikError.Instance.GetString ("PridevikParseXmlError"), "PridevikParseXmlErrorNumber", e);
							throw xmlParseException;
					} finally {
							if (reader != null) {
									reader.Close ();
							}
					}
				
					return outermostElement;
			}
			/// <summary>
			/// Validates the resource against three embedded XSD schemas while parsing. A
			/// validation error surfaces as a wrapped PridevikException that carries the resource
			/// name.
			/// </summary>
			public ElementToObjectMap ParseFileUsingSchema (string libraryResource, TdatAssembly tdAssembly)
			{
					if (string.IsNullOrEmpty (libraryResource) || libraryResource.Trim ().Length == 0) {
							throw new ArgumentNullException ("libraryResource");
					}
					if (tdAssembly == null) {
							throw new ArgumentNullException ("tdAssembly");
					}
				
					_TdAssembly = tdAssembly;
				
					XmlReader reader = null;
					ElementToObjectMap outermostElement = new ElementToObjectMap ();
					try {
							// Load and add the schema, but schemaLocation attribute is required in the XML file when importing an XSD
							Stream resourceSchemaGlobal = tdAssembly.GetResourceStream ("Teradata.Net.Security.GlobalTypes.xsd");
							Stream resourceSchemaExtensions = tdAssembly.GetResourceStream ("Teradata.Net.Security.SDKExtensions.xsd");
							Stream resourceSchemaPridevik = tdAssembly.GetResourceStream ("Teradata.Net.Security.PridevikConfigFile.xsd");
							Stream resourceStreamLibrary = tdAssembly.GetResourceStream (libraryResource);
					
							XmlReaderSettings xmlSettings = new XmlReaderSettings ();
							// All three schemas must load before the document reader is created,
							// because a missing schema resource aborts the parse through the same
							// wrapper.
							xmlSettings.Schemas.Add (null, XmlReader.Create (resourceSchemaGlobal));
							xmlSettings.Schemas.Add (null, XmlReader.Create (resourceSchemaExtensions));
							xmlSettings.Schemas.Add (null, XmlReader.Create (resourceSchemaPridevik));
							// Enable validation
							xmlSettings.ValidationType = ValidationType.Schema;
					
							// Read and validation the XML using schema
							reader = XmlReader.Create (resourceStreamLibrary, xmlSettings);
							ParseXml (reader, outermostElement);
					} catch (Exception e) {
							PridevikException xmlParseException = new PridevikException (PridevikError.Instance.GetString ("PridevikParseXmlError"), "PridevikParseXmlErrorNumber", libraryResource, e);
							throw xmlParseException;
					} finally {
							if (reader != null) {
									reader.Close ();
							}
					}
					return outermostElement;
			}
			/// <summary>
			/// Recursive walk. Each element becomes a child object added under parentElement, and
			/// text nodes set the parent's ElementText.
			/// </summary>
			private void ParseXml (XmlReader reader, ElementToObjectMap parentElement)
			{
					// This moves onto the root element so that the following Read steps past it
					// into its children. The root itself is represented by parentElement.
					reader.MoveToContent ();
					while (reader.Read ()) {
							XmlNodeType nType = reader.NodeType;
							switch (nType) {
							case XmlNodeType.Element:
								// Parse an element; if it has attributes, only Name and Class are used; add an
								// Element2ObjectMapPair to the Element2ObjectMap using the saved element object; 
								// create and add the attributes; if there is a subelement, call ParseXML recursively
								    string nodeName = reader.Name.Trim ();
								    string val = "";
								    string cls = "";
								    bool nameSeen = false;
								    bool clsSeen = false;

								    if (reader.AttributeCount > 0) {
									while(reader.MoveToNextAttribute()) {
										string name = reader.Name.Trim ();
										if (nodeName + "Name" == name) {
										    nameSeen = true;
										    val = reader.Value;
										}
										if (nodeName + "Class" == name) {
										    clsSeen = true;
										    cls = reader.Value;
										    }
										}
								    }
								    string namespaceName;
								    if (clsSeen) {
										// A dot after the first character is taken as a fully
										// qualified type name. Any other class value is placed in
										// the Mechanisms namespace.
										if (cls.IndexOf ('.') > 0) {	// Class includes a namespace
										    namespaceName = cls;
										} else {
										    namespaceName = "Teradata.Net.Security.Mechanisms" + "." + cls;
										}
								    } else {
										// With no Class attribute the type is derived from the
										// tag. For example, <Mechanism> creates
										// Teradata.Net.Security.Mechanisms.MechanismElement.
										namespaceName = "Teradata.Net.Security.Mechanisms" + "." + nodeName + "" + "Element";
								    }
									
								    // This throws a PridevikException when no assembly yields the
								    // type. ParseFile then wraps that exception in turn.
								    Object obj = _TdAssembly.CreateInstance (namespaceName);
								    NamedElementToObjectMap nameElement = new NamedElementToObjectMap ();
								    ElementToObjectMap element = obj as ElementToObjectMap;
								    // If the created object is not an ElementToObjectMap, element
								    // stays null, and the attribute and recursion steps below
								    // receive null.
								    if (element != null) {
										if (nameSeen) {
										    // If the object is not a NamedElementToObjectMap,
										    // nameElement becomes null. The named paths below then
										    // use null.
										    nameElement = obj as NamedElementToObjectMap;
										    if (nameElement != null) {
												nameElement.AddElement (nodeName, val, parentElement);
										    }
										} else {
										     element.AddElement (nodeName, parentElement);
										}
								    }

								    // If the current nodeName is having attributes, save the attributes in the 
								    // ElementToObjectMapPair for the current nodeName

								    if (reader.AttributeCount > 0) {
										//   Move reader to first attribute
										reader.MoveToFirstAttribute ();

										//    Save reader attribute's name/value in current ElementToObjectMap
										//    While loop used for reader's additional attributes 
										if (nameSeen) {
										    nameElement.AddAttribute (reader.Name, reader.Value);
										    while (reader.MoveToNextAttribute ()) {
												nameElement.AddAttribute (reader.Name, reader.Value);
										    }
										} else {
										    element.AddAttribute (reader.Name, reader.Value);
										    while (reader.MoveToNextAttribute ()) {
												element.AddAttribute (reader.Name, reader.Value);
										    }
										}
								    }
								    // The reader must return from the attributes to the element
								    // before ReadSubtree can scope the recursion to this element's
								    // content.
								    reader.MoveToElement ();
								    XmlReader localReader = reader.ReadSubtree ();
								    if (nameSeen) {
										ParseXml (localReader, nameElement);
								    } else {
										ParseXml (localReader, element);
								    }
								    break;
							case XmlNodeType.Text:
								// A later text node overwrites an earlier one, so only the last
								// text segment under a parent is kept.
								parentElement.ElementText = reader.Value;
								break;
							}
					}
			}
	}
	// End of Parser class
}
