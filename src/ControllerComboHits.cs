/*
 * Shows the combo multiplier; the object turns on only once value exceeds _minValue, while every
 * call updates the text and fires AddPoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerComboHits : MonoBehaviour 
{
	public Animator _anim;
	public Text _text;
	public float _minValue;
	
	public void AddComboHit(float value)
	{
		if(value > _minValue && !gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		_text.text = value + "x";
		_anim.SetTrigger("AddPoint");
	}

	public void ClearCombo()
	{
		_text.text = "0";
		gameObject.SetActive(false);
	}

}
