using UnityEngine;

public class AltarTrigger : MonoBehaviour
{
	public GameLogic gl;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider co) {
		Debug.Log("AT OTE " + co.name);
		// Only fires while GameLogic is waiting on the feed step (State 5); BabyFeed then advances
		// State to 6.
		if (GameLogic.State == 5 && co.name == "freenipple")
		{
			 gl.BabyFeed();
		}
		
	}
}
