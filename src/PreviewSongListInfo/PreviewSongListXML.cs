/*
 * Serializes the preview song list with XmlSerializer as a PreviewSongList root holding
 * PreviewSongs, with one PreviewSongApp element per entry. It reads the list back either from a
 * file path or from a string.
 */
using System.Xml;                
using System.Xml.Serialization; 
using System.IO;
using System.Collections.Generic;

namespace PreviewSongListInfo
{
    [XmlRoot("PreviewSongList")]
	public class PreviewSongListXML
	{

		[XmlArray("PreviewSongs")]
		[XmlArrayItem("PreviewSongApp")]
		public List<PreviewSongListParameters> previewSongListParameters = new List<PreviewSongListParameters>();

		public void Save( string path, List<PreviewSongListParameters> data ) {
		
			previewSongListParameters = data;
			var serializer = new XmlSerializer(typeof( PreviewSongListXML ));
			// FileMode.Create overwrites any existing file at path. Load uses FileMode.Open, which
			// throws if the file is missing.
			using(var stream = new FileStream(path, FileMode.Create)) {
				serializer.Serialize(stream, this);
			}
		}
		
		public static PreviewSongListXML Load( string path ) {
			
			var serializer = new XmlSerializer(typeof( PreviewSongListXML ));
			using(var stream = new FileStream(path, FileMode.Open))
			{
				return serializer.Deserialize(stream) as PreviewSongListXML;
			}
		}
		
		//Loads the xml directly from the given string. Useful in combination with www.text.
		public static PreviewSongListXML LoadFromText( string text ) {

			var serializer = new XmlSerializer(typeof( PreviewSongListXML ));
			var settings = new XmlReaderSettings();
			// A null resolver means that no external resources referenced by the text are fetched
			// while reading.
			settings.XmlResolver = null;
			using(var reader = XmlReader.Create(new StringReader(text), settings))
			{
				return serializer.Deserialize(reader) as PreviewSongListXML;
			}
		}

	}
	
}
