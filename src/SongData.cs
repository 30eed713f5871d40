using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One chart of a song: its clip and its notes (time in seconds, lane 0..3), sorted by time.
/// </summary>
public class SongData : ScriptableObject
{
	public string Name;
	public AudioClip Clip;
	public List<SongData.Note> Notes = new List<SongData.Note>();

	[Serializable]
	public class Note
	{
		public float Time;
		public int Lane;
	}
}
