/*
 * Checks every half second after it is enabled and, once the particle system and its children have
 * no live particles, either deactivates or destroys the effect object, depending on
 * OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;


	void OnEnable() { StartCoroutine("CheckIfAlive"); }

	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = this.GetComponent<ParticleSystem>();

		while(ps != null)
		{
			yield return new WaitForSeconds(0.5f);

			if( !ps.IsAlive(true) )
			{
				if(OnlyDeactivate)
				{ this.gameObject.SetActive(false); }

				else
				{ GameObject.Destroy(this.gameObject); }
				break;
			}
		}
	}
}
