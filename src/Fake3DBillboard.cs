using UnityEngine;
using System.Linq;

public class Fake3DBillboard : MonoBehaviour
{
	public Camera cam;
	public bool yconst = true;
	public int views = 4;

	// Use this for initialization
	void Start () {
		// insert a pivot to prevent clobbering any rotation in scene
		GameObject pivot = new GameObject(name + "_BillboardPivot");
		// Pivot copies this object's local transform so that reparenting below keeps the object's
		// placement.
		pivot.transform.parent = transform;
		pivot.transform.localPosition = Vector3.zero;
		pivot.transform.localRotation = Quaternion.identity;
		pivot.transform.localScale = Vector3.one;

		pivot.transform.parent = transform.parent;
		transform.parent = pivot.transform;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 lookat = (cam.transform.position - transform.position).normalized;
		
		// can only really do orthogonal views
		Quaternion[] possiblerotations = new Quaternion[views];
		// Candidate 0 faces the camera; each later one adds 360/views degrees to the previous
		// one.
		possiblerotations[0] = Quaternion.LookRotation(lookat, Vector3.up);
		for (int i=1; i<views; ++i)
			possiblerotations[i] = possiblerotations[i-1] * Quaternion.Euler(0, 360f/views, 0);
		
		// which is most appropriate
        Vector3 desiredforward = transform.parent.forward;
        // Chooses the candidate closest to the pivot's forward, snapping the sprite to a fixed set
        // of views.
        transform.rotation = possiblerotations.OrderBy(
                q => Vector3.Angle(q * Vector3.forward, desiredforward)
            ).First();
	}
}
