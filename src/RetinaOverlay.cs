/*
 * Camera image effect that copies the frame, then draws a distortion with the retina material,
 * tinting it by how far the view turns from the sun.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
// plugs into Camera fx
public class RetinaOverlay : MonoBehaviour {
    public Material retinadrawmaterial;
    
	public Texture RetinaTexture;
	public Color lookat;
	public Color lookaway;
	
	// shader params
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	public float angle = 50.0f;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	public float undulationspeed = 1.0f;
	public float undulationamount = 1.0f;
	
	
	void Start ()
	{
        // The material takes the assigned shader once at start.
        retinadrawmaterial.shader = shader;
	}
	
	public Shader shader;
	public Camera trackcam;
	public GameObject sunpos;
	
	// color shift: light pointing down the camera axis, whatever that is
	void Update() {
        Vector3 lookdir = trackcam.transform.forward;
        Vector3 sundir = (sunpos.transform.position - trackcam.transform.position).normalized;
        
		float theta = Vector3.Angle(lookdir, sundir);
        // An angle of 0 gives the lookat colour, 90 a half blend and 180 lookaway.
        retinadrawmaterial.color = Color.Lerp(lookat, lookaway, theta / 180.0f);
        
        // Overwrites the inspector angle each frame with noise times 50, about 0 to 50 degrees.
        angle = Mathf.PerlinNoise(Time.time * undulationspeed + 50, 50.0f) * 50.0f;
	}
	 
	// wraps the usual blit material distortion shader thing
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		Graphics.Blit(source, destination);
		ImageEffects.RenderDistortion (retinadrawmaterial, RetinaTexture, destination, angle, center, radius);
	}
}
