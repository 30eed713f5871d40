/*
 * Tracks whether the character is idle around a "Giro" Animator trigger: SetGiro clears the flag
 * and fires the trigger, and FinishAnimation sets it back.
 */
using UnityEngine;

public class ControllerCharacterAnimationGiro : MonoBehaviour {
	
	private Animator anim;
	private bool _isIdle;
	
	public ControllerCharacterAnimationGiro()
	{
		_isIdle = true;
	}
	
	public bool isIdle{
		get{return _isIdle;}
		set{ 
			if(_isIdle != value)
			{_isIdle = value;}
		}
	}

	void Start () {
		anim = GetComponent<Animator>();	
	}
	
	public void SetGiro()
	{
		_isIdle = false;
		// anim is assigned only in Start, so SetGiro needs Start to have run first.
		anim.SetTrigger("Giro");
	}
	
	public void FinishAnimation()
	{
		_isIdle = true;
	}

}
