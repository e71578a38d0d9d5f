using UnityEngine;

public class Billboard : MonoBehaviour {
	// yeah just look at the camera
	public Camera m_Camera;
	
    void LateUpdate () {
        // Faces the sprite along the camera's view axis rather than toward the camera position, so
        // it stays parallel to the screen.
        transform.LookAt(transform.position + m_Camera.transform.rotation * -Vector3.forward, m_Camera.transform.rotation * Vector3.up);
    }
}
