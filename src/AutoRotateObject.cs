/*
 * Spins the object about its vertical axis while looping its idle animation back and forth; a
 * click stops or restarts the spin.
 */
using UnityEngine;

public class AutoRotateObject : MonoBehaviour
{
    private bool rotating;
    public int dir = 1;

    private float speed = 50f;

    void OnMouseDown()
    {
        // Restarting flips dir, so 1 becomes -1 and the spin reverses.
        rotating = !rotating;
        if (rotating)
            dir = dir<0 ? 1 : -1;
        
        
    }

    void Start()
    {
    	animation.GetClip("idle1").wrapMode = WrapMode.PingPong;
        animation.Play("idle1");
        // Random spread of plus or minus 10 keeps instances out of sync.
        speed += Random.Range(-10.0f, 10.0f);
        rotating = true;

    }

    void Update()
    {
        if (rotating)
        {
            transform.Rotate(Vector3.up * speed * Time.deltaTime * dir);
        }
    }
}
