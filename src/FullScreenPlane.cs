/*
 * Keeps the plane just past the camera near plane, sized to the view.
 */
using UnityEngine;

public class FullScreenPlane : MonoBehaviour {

    public Camera cam;

    public float ypos;
    
    // Update is called once per frame
    void Update()
    {
        float near = cam.nearClipPlane + 0.01f;
        transform.position = cam.transform.position + cam.transform.forward * near;

        // With fov 60 and near 0.31: 0.62 × tan 30° ≈ 0.36 high.
        float height = Mathf.Tan(cam.fov * Mathf.Deg2Rad * 0.5f) * near * 2.0f;
        transform.localScale = new Vector3(height * cam.aspect, height, 0);
    }
}
