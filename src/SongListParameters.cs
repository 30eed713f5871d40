/*
 * Describes one song: its file and location, level index, unlock score, state, per-difficulty
 * scores and points, plus runtime-only assets. XmlSerializer writes only the public properties not
 * marked XmlIgnore, so the icon, the three SongData values and the AudioClip never reach the XML
 * and must be assigned after loading. Each setter stores the value only when it differs, which
 * ends in the same state as a plain assignment.
 */
using UnityEngine;
using System.Xml.Serialization; 

public class SongListParameters
{
	public string fileName{
		get {
			return _fileName;
		}
		set {
			if (_fileName != value)
				_fileName = value;
		}
	}

	public string location{
		get {
			return _location;
		}
		set {
			if (_location != value)
				_location = value;
		}
	}

	public int indexLevel{
		get {
			return _indexLevel;
		}
		set {
			if (_indexLevel != value)
				_indexLevel = value;
		}
	}

	/// <summary>
	/// These asset references are kept out of serialization. After a Load or LoadText they stay
	/// null until code sets them again.
	/// </summary>
	[XmlIgnore]
	public Sprite songIcon{
		get {
			return _songIcon;
		}
		set {
			if (_songIcon != value)
				_songIcon = value;
		}
	}

	[XmlIgnore]
	public SongData songEasy{
		get {
			return _songEasy;
		}
		set {
			if (_songEasy != value)
				_songEasy = value;
		}
	}
	[XmlIgnore]
	public SongData songMedium{
		get {
			return _songMedium;
		}
		set {
			if (_songMedium != value)
				_songMedium = value;
		}
	}
	[XmlIgnore]
	public SongData songHard{
		get {
			return _songHard;
		}
		set {
			if (_songHard != value)
				_songHard = value;
		}
	}

	[XmlIgnore]
	public AudioClip clip{
		get {
			return _clip;
		}
		set {
			if (_clip != value)
				_clip = value;
		}
	}
	
	public int minScore{
		get {
			return _minScore;
		}
		set {
			if (_minScore != value)
				_minScore = value;
		}
	}

	/// <summary>
	/// state, the four score fields and packSize are strings, so their XML text is kept as written
	/// and no numeric parsing happens here.
	/// </summary>
	public string state{
		get {
			return _state;
		}
		set {
			if (_state != value)
				_state = value;
		}
	}

	public string scoreEasy{
		get {
			return _scoreEasy;
		}
		set {
			if (_scoreEasy != value)
				_scoreEasy = value;
		}
	}
	public string scoreMedium{
		get {
			return _scoreMedium;
		}
		set {
			if (_scoreMedium != value)
				_scoreMedium = value;
		}
	}
	public string scoreHard{
		get {
			return _scoreHard;
		}
		set {
			if (_scoreHard != value)
				_scoreHard = value;
		}
	}
	public string scoreGod{
		get {
			return _scoreGod;
		}
		set {
			if (_scoreGod != value)
				_scoreGod = value;
		}
	}

	public string packSize{
		get {
			return _packSize;
		}
		set {
			if (_packSize != value)
				_packSize = value;
		}
	}

	/// <summary>
	/// The points for each difficulty are ints, so XmlSerializer needs valid integer text in their
	/// elements or deserialization throws.
	/// </summary>
	public int pointsEasy{
		get {
			return _pointsEasy;
		}
		set {
			if (_pointsEasy != value)
				_pointsEasy = value;
		}
	}
	public int pointsMedium{
		get {
			return _pointsMedium;
		}
		set {
			if (_pointsMedium != value)
				_pointsMedium = value;
		}
	}
	public int pointsHard{
		get {
			return _pointsHard;
		}
		set {
			if (_pointsHard != value)
				_pointsHard = value;
		}
	}
	public int pointsGod{
		get {
			return _pointsGod;
		}
		set {
			if (_pointsGod != value)
				_pointsGod = value;
		}
	}
	/// <summary>
	/// ESTRUCTURA DE LA CANCION
	/// </summary>
	[XmlIgnore] private string _fileName;
	[XmlIgnore] private string _location;
	[XmlIgnore] private int _indexLevel;
	[XmlIgnore] private Sprite _songIcon;
	[XmlIgnore] private SongData _songEasy;
	[XmlIgnore] private SongData _songMedium;
	[XmlIgnore] private SongData _songHard;
	[XmlIgnore] private AudioClip _clip;
	[XmlIgnore] private int _minScore;
	[XmlIgnore] private string _state;
	[XmlIgnore] private string _scoreEasy;
	[XmlIgnore] private string _scoreMedium;
	[XmlIgnore] private string _scoreHard;
	[XmlIgnore] private string _scoreGod;
	[XmlIgnore] private string _packSize;
	[XmlIgnore] private int _pointsEasy;
	[XmlIgnore] private int _pointsMedium;
	[XmlIgnore] private int _pointsHard;
	[XmlIgnore] private int _pointsGod;
}
