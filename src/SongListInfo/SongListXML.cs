/*
 * Serializes the song list with XmlSerializer as a SongList root holding Songs, with one SongApp
 * element per entry. It reads the list back from a file or a string, and only the public members
 * of SongListParameters not marked XmlIgnore appear.
 */
using System.Xml;                
using System.Xml.Serialization; 
using System.IO;
using System.Collections.Generic;

namespace SongListInfo
{
    [XmlRoot("SongList")]
	public class SongListXML
	{
		[XmlArray("Songs")]
        [XmlArrayItem("SongApp")]
		public List<SongListParameters> songListParameters = new List<SongListParameters>();

		public void Save( string path, List<SongListParameters> data ) {
		
			songListParameters = data;
			var serializer = new XmlSerializer(typeof( SongListXML ));
			using(var stream = new FileStream(path, FileMode.Create)) {
				serializer.Serialize(stream, this);
			}
		}
		
		public static SongListXML Load( string path ) {
			
			var serializer = new XmlSerializer(typeof( SongListXML ));
			using(var stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as SongListXML;
			}
		}
		
		//Loads the xml directly from the given string. Useful in combination with www.text.
		public static SongListXML LoadFromText( string text ) {

			var serializer = new XmlSerializer(typeof( SongListXML ));
			var settings = new XmlReaderSettings();
			// With a null resolver, no external resources referenced in the text are fetched while
			// it is parsed.
			settings.XmlResolver = null;
			using(var reader = XmlReader.Create(new StringReader(text), settings))
			{
				return serializer.Deserialize(reader) as SongListXML;
			}
		}
	}
	
}
