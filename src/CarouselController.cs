using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarouselController : MonoBehaviour 
{
	public List<GameObject> objectsCarousel = new List<GameObject>();
	public float positionY = -50f;
	public float radio = 200f;
	public float sensitivity = 5f;
	public float autoSensitivity = 1f;
	public float minRangeDistance = 10f;
	public float minOfMovement = 1f;
	public int currentVisibleObject;

	public Camera _camera;

	private Vector3 centralPosition;
	private List<float> angles = new List<float>();
	private List<float> initialAngles = new List<float>();

	/// <summary>
	/// The states are null for idle, began when a touch landed on an object, and move when a drag
	/// rotated the carousel. Ended uses the state to tell a tap from a drag.
	/// </summary>
	private int state_carousel = 100;
	private int state_carousel_null = 101;
	private int state_carousel_began = 102;
	private int state_carousel_move = 103;

	private bool _autoMove;

	private int currentIndexCharacter;
	
	public bool isAutoMove
	{
		get{
			return _autoMove;
		} set {
			if(_autoMove != value)
			{
				_autoMove = value;
			}
		}
	}

	/// <summary>
	/// Call this only once, because it appends to angles and a second call would double the lists.
	/// The objects are spaced 2π/n apart; for 4 objects that is 0, π/2, π and 3π/2. Angle 0 gives
	/// (0, positionY, radio), which is the front point that GetDistance measures to. The
	/// sensitivity set in the inspector is overridden with 1.
	/// </summary>
	public void InitializeObjectsCarousel()
	{
		sensitivity = 1f;
		state_carousel = state_carousel_null;
		for(int i = 0; i < objectsCarousel.Count; i++)
		{
			angles.Add(i * ((2*Mathf.PI)/objectsCarousel.Count));
			initialAngles.Add(angles[i]);
			
			float seno = Mathf.Sin(angles[i]) * radio;
			float coseno = Mathf.Cos(angles[i]) * radio;
			objectsCarousel[i].transform.localPosition = new Vector3(seno,positionY,coseno);

			if(i == 0)
				centralPosition = objectsCarousel[i].transform.localPosition;
		}

		GetComponent<ControllerCharacter>().ChangeTextButton();
	}
	public void MoveObjectsCarousel()
	{
		if(Input.touchCount > 0)//toco la pantalla
		{
			Touch touch = Input.GetTouch(0);
			
			if(touch.phase == TouchPhase.Began)//apenas puse el dedo en pantalla
			{
				// If several colliders are hit, the last index hit wins. The ray reaches |camera
				// z| + 1.
				for(int j =0; j < objectsCarousel.Count; j++)
				{
					Ray ray = _camera.ScreenPointToRay(touch.position);
					Vector3 posCamera = _camera.transform.position;
					float depth = Mathf.Abs(posCamera.z) + 1;

					Debug.Log("depth : " + depth);

					RaycastHit hit;
					if(objectsCarousel[j].GetComponent<Collider>().Raycast(ray,out hit,depth))
					{
						currentIndexCharacter = j;
						state_carousel = state_carousel_began;
					}
				}
			}
			else if(touch.phase == TouchPhase.Moved)//cuando deslizo el dedo
			{
				// Drags count only in the middle 60% of the screen height. For a height of 1000
				// that is 200 to 800.
				if(ValidateRangeTouch(touch))
				{
					Vector2 pos = touch.deltaPosition;//diferencia de posicion con respecto a la ultima posicion que se le dio
					float deltaPositionX = Mathf.Abs(pos.x);
					
					if(deltaPositionX > minOfMovement)
					{
						state_carousel = state_carousel_move;
						for(int i=0;i<objectsCarousel.Count;i++)
						{
							// The rotation is deltaX / sensitivity × deltaTime. With sensitivity
							// 1, a 30 px move at 60 fps turns the carousel by 0.5 rad.
							angles[i] -= (touch.deltaPosition.x/sensitivity)*Time.deltaTime;//se pone - y no + por el sentido de giro del objeto
							
							float seno = Mathf.Sin(angles[i]) * radio;
							float coseno = Mathf.Cos(angles[i]) * radio;
							
							objectsCarousel[i].transform.localPosition = new Vector3(seno,positionY,coseno);
						}
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended)//dejo de tocar y estaba en Began
			{
				// A tap on an object selects it or brings it forward. A drag snaps the nearest
				// object to the front. A touch that began on nothing and never moved past
				// minOfMovement does nothing.
				if (state_carousel == state_carousel_began)
				{
					StartCoroutine(CompleteAnimationTouch(currentIndexCharacter));
				}
				else if (state_carousel == state_carousel_move)
				{
					StartCoroutine(CompleteAnimation());
				}
				state_carousel = state_carousel_null;
			}
		}
	}
	
	public IEnumerator CompleteAnimation()
	{
		_autoMove = true;
		int indexChar = GetIndexObjectNear();//obtiene el index del objeto mas cercano al punto central del carrusel

		string direction = GetDirection(indexChar); //obtiene la direccion en la que se debe mover toda la animacion

		while(GetDistance(indexChar) > minRangeDistance)//validando que ese objeto no este frente de la camara
		{
			for(int i=0;i<objectsCarousel.Count;i++)
			{
				if(direction == "left") //animacion de aproximacion si el objeto esta en la derecha
				{
					// The carousel auto-rotates at 2 / autoSensitivity rad/s. Each frame moves an
					// object about radio × that rate × deltaTime, so keep the step below
					// minRangeDistance so that the stop test can catch it.
					angles[i] -= (-2/autoSensitivity)*Time.deltaTime;
				}
				else if(direction == "right")//animacion de aproximacion si el objeto esta en la izquierda
				{
					angles[i] -= (2/autoSensitivity)*Time.deltaTime;
				}
				float seno = Mathf.Sin(angles[i]) * radio;
				float coseno = Mathf.Cos(angles[i]) * radio;
				objectsCarousel[i].transform.localPosition = new Vector3(seno,positionY,coseno);	
			}
			
			yield return new WaitForEndOfFrame();
		}

		currentVisibleObject = indexChar;
		// This needs a receiver named AnimateGiro on this GameObject.
		gameObject.SendMessage("AnimateGiro");

		_autoMove = false;
	}
	public IEnumerator CompleteAnimationTouch(int index)
	{
		_autoMove = true;
		Debug.Log ("index = " + index);

		// A tap on the object already in front confirms it. Any other object is rotated to the
		// front first.
		if(currentVisibleObject == index)//validando que el objeto sea frente de la camara
		{
			gameObject.SendMessage("ValidateSelection");//el objeto esta al frente de la camara se le dice que seleccion
		}
		else//el objeto no esta al frente de la camara
		{
			string direction = GetDirection (index);//obtiene la direccion en la que se debe mover toda la animacion

			while(GetDistance(index) > minRangeDistance)//validando que ese objeto no este frente de la camara
			{
				for(int i=0;i<objectsCarousel.Count;i++)
				{
					if(direction == "left")//animacion de aproximacion si el objeto esta en la derecha
					{
						angles[i] -= (-2/autoSensitivity)*Time.deltaTime;
					}
					else if(direction == "right")//animacion de aproximacion si el objeto esta en la izquierda
					{
						angles[i] -= (2/autoSensitivity)*Time.deltaTime;
					}
					float seno = Mathf.Sin(angles[i]) * radio;
					float coseno = Mathf.Cos(angles[i]) * radio;
					objectsCarousel[i].transform.localPosition = new Vector3(seno,positionY,coseno);	
				}
				
				yield return new WaitForEndOfFrame();
			}

			currentVisibleObject = index;
			gameObject.SendMessage("AnimateGiro");
		}

		_autoMove = false;
	}

	string GetDirection(int index)
	{
		string direction = string.Empty;
		float posX = objectsCarousel[index].transform.localPosition.x;
		// This compares against the first object's starting position, where x is 0. An equal x
		// returns an empty direction, and then neither branch changes the angles.
		if(posX < centralPosition.x)
		{
			direction = "left";
		}
		else if(posX > centralPosition.x)
		{
			direction = "right";
		}

		return direction;
	}
	public int GetIndexObjectNear()
	{
		// The search starts at 1000, so it assumes distances stay below that. The largest distance
		// is 2 × radio, for example 400 when radio is 200.
		float dis = 1000;
		int indexObject = 0;
		for(int i =0; i < objectsCarousel.Count; i++)
		{	
			float distance = GetDistance(i);
			if(distance < dis)
			{
				dis = distance;
				indexObject = i;
			}
		}

		return indexObject;
	}
	private float GetDistance(int index)
	{
		return Vector3.Distance(new Vector3(0f,positionY,radio),objectsCarousel[index].transform.localPosition);
	}
	private bool ValidateRangeTouch(Touch touch)
	{
		// Integer arithmetic truncates, so the 20% edge is rounded down. For a height of 1334 it
		// is 266.
		float maximo = Screen.height - (20 * Screen.height) / 100;
		float minimo = (20 * Screen.height) / 100;

		if(touch.position.y > minimo)
		{
			if(Input.GetTouch(0).position.y < maximo)
			{
				return true;
			}
		}
		return false;
	}
}
