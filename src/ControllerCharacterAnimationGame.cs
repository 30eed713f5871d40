/*
 * Steps a dancer's Animator through numbered animations by setting the integer parameter
 * "indexAnimation", starting from 1, and pauses the dancer by setting the Animator speed to zero.
 * SetNextAnimation, ResetAnimation and PauseCharacter do nothing while the object is inactive.
 */
using UnityEngine;

public class ControllerCharacterAnimationGame : MonoBehaviour 
{

	public int _indexAnimation;
	private Animator _anim;
	private float _curSpeed;

	void Start () 
	{
		_anim = GetComponent<Animator>();
		_indexAnimation = 1;
		// The speed is captured here, so unpausing restores it rather than a fixed value.
		_curSpeed = _anim.speed;
	}

	public void SetNextAnimation()
	{
		if(gameObject.activeSelf)
		{
			_indexAnimation++;
			_anim.SetInteger("indexAnimation", _indexAnimation);
		}
	}

	public void ResetAnimation()
	{
		if(gameObject.activeSelf)
		{
			_indexAnimation = 1;
			_anim.SetInteger("indexAnimation", _indexAnimation);
		}
	}

	public void PauseCharacter(bool isPause)
	{
		if(gameObject.activeSelf)
		{
			if(isPause)
			{
				_anim.speed = 0;
			}
			else
			{
				_anim.speed = _curSpeed;
			}
		}
	}

	public int GetIndexAnimation()
	{
		return _indexAnimation;
	}
}
