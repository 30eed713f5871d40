/*
 * Keeps the player's point total in PlayerPrefs under "game-points" and shows it in a localized
 * label. Start registers the instance that S_AddPoints forwards to, so the static call needs a
 * started instance. AddPoints and RemovePoints change the total, refresh the label, save it and
 * play the attached sound. GetPoints reads the saved value directly and needs no instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerPoints : MonoBehaviour {

	public Text _lblPoints;
	public Text _lblbEffectPoints;
	AudioSource _aSource;
	Animator _anim;
	
	private int _totalPoints;
	private static ControllerPoints _instance;

	// Use this for initialization
	void Start () {
		_instance = this;
		// If the key was never saved, PlayerPrefs.GetInt returns 0, so a new player starts with no
		// points.
		_totalPoints = PlayerPrefs.GetInt("game-points");
		_lblPoints.text = Utility.GetTextLocalize("have") + " " + _totalPoints;
		_aSource = GetComponent<AudioSource>();
		_anim = GetComponent<Animator>();
	}

	public static void S_AddPoints(int points){
		_instance.AddPoints(points);		
	}

	public void SetTextPoints(){
		_lblPoints.text = Utility.GetTextLocalize("have") + " "+ _totalPoints;
	}
		
	public void AddPoints(int points){
		_totalPoints += points;
		_lblPoints.text = Utility.GetTextLocalize("have") + " " + _totalPoints;

		PlayerPrefs.SetInt("game-points", _totalPoints);
		_aSource.Play();
	}

	/// <summary>
	/// The shown callers check GetPoints first, so the total is not taken below zero through them.
	/// </summary>
	public void RemovePoints(int points){
		_totalPoints -= points;
		_lblPoints.text = Utility.GetTextLocalize("have") + " " + _totalPoints;

		PlayerPrefs.SetInt("game-points", _totalPoints);
		_aSource.Play();
	}

	/// <summary>
	/// For 5 points the effect label shows "+5", the animator trigger fires, and then the points
	/// are added and saved.
	/// </summary>
	public void AddPointsAnimation(int points){
		_lblbEffectPoints.text = "+"+points;
		_anim.SetTrigger("AddPoints");

		AddPoints(points);
	}

	public static int GetPoints{ 
		get{ return PlayerPrefs.GetInt("game-points"); }
	}
}
