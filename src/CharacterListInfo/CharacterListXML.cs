/*
 * Maps the character list to XML with a CharacterList root and a Characters element of
 * CharacterApp items. It can save the list to a file, load it from a file, or load it from a
 * string.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

namespace CharacterListInfo
{
	[ XmlRoot("CharacterList") ]
	public class CharacterListXML
	{
		[ XmlArray("Characters"), XmlArrayItem("CharacterApp") ]
		public List<CharacterListParameters> characterListParameters = new List<CharacterListParameters>();

		public void Save(string path, List<CharacterListParameters> data) 
		{
			characterListParameters = data;
			XmlSerializer serializer = new XmlSerializer(typeof( CharacterListXML ));
			using(FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(stream, this);
			}
		}
		public static CharacterListXML Load(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof( CharacterListXML ));
			// FileMode.Open throws if the file does not exist.
			using(FileStream stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as CharacterListXML;
			}
		}
		
		// Loads the xml directly from the given string. Useful in combination with www.text.
		public static CharacterListXML LoadFromText(string text) 
		{
			XmlSerializer serializer = new XmlSerializer(typeof( CharacterListXML ));
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, external resources referenced by the document are not fetched
			// while parsing.
			settings.XmlResolver = null;
			return serializer.Deserialize(XmlReader.Create(new StringReader(text), settings)) as CharacterListXML;
		}
	}
}
