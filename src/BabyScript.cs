using UnityEngine;

/// <summary>
/// Empty behaviour; keeps a distinct component type on the baby object.
/// </summary>
public class BabyScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
