// Stand-in for Unity's Standard Assets, written from their callers here: the first-person
// CharacterMotor and MouseLook scripts and the RenderDistortion image effect (renderer work: plain).
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public class Movement { public float gravity = 20; }
    public class Jumping { public float baseHeight = 1, extraHeight = 1; }

    public Movement movement = new Movement();
    public Jumping jumping = new Jumping();
    public Vector3 velocity;

    public void SetVelocity(Vector3 v) => velocity = v;
}

public class MouseLook : MonoBehaviour { }

public static class ImageEffects
{
    public static void RenderDistortion(Material material, Texture texture, RenderTexture destination, float angle, Vector2 center, Vector2 radius) { }
}
