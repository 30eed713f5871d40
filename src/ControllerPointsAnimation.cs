/*
 * Awards points through the linked ControllerPoints: two per call during a god-type level in the
 * game scene, one anywhere else. AnimateCheck fires the check animation and turns on whichever
 * effect objects are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerPointsAnimation : MonoBehaviour {

	public GameObject _effect;
	public GameObject _effect2;
	public ControllerPoints _cPoints;

	Animator _anim;

	void Start () {
		_anim = GetComponent<Animator>();
	}
	
	public void AddPoints(){
		Debug.Log("agregando nuevo punto");

		if(Application.loadedLevelName == "Scene 5 - Game" && CurrentGameData.Instance.levelType == "god"){
			_cPoints.AddPoints(2);
		}else{
			_cPoints.AddPoints(1);
		}

	}

	public void AnimateCheck(){
		_anim.SetTrigger("isCheck");
		if(_effect != null) _effect.SetActive(true);
		if(_effect2 != null) _effect2.SetActive(true);

	}
}
