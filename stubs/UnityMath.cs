// Stand-in for the Unity engine's maths types (Unity's conventions: +Z forward, +Y up; Euler turns
// about z, then x, then y), worked through System.Numerics.
using System;
using System.Globalization;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public override string ToString() => FormattableString.Invariant($"({x}, {y})");
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new N.Vector3(x, y, z);

    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.n);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.n * f);
    public Vector3 normalized => n.Length() > 1e-5f ? new Vector3(N.Vector3.Normalize(n)) : zero;

    public static float Angle(Vector3 a, Vector3 b) =>
        (float)Math.Acos(Math.Clamp(N.Vector3.Dot(a.normalized.n, b.normalized.n), -1, 1)) / Mathf.Deg2Rad;

    /// <summary>
    /// Rounds to two places and drops trailing zeros, so zero prints as 0; Unity prints a fixed
    /// count of decimals.
    /// </summary>
    static string F(float v) => (Math.Round(v, 2) + 0.0).ToString(CultureInfo.InvariantCulture);
    public override string ToString() => $"({F(x)}, {F(y)}, {F(z)})";
}

public struct Quaternion
{
    internal N.Quaternion q;
    internal Quaternion(N.Quaternion q) { this.q = q; }

    internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));
    public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, a.q));

    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
        var z = forward.normalized.n;
        if (z == N.Vector3.Zero) return identity;
        var x = N.Vector3.Cross(up.n, z);
        // Looking along up itself: any right angle will do.
        x = x.Length() < 1e-5f ? N.Vector3.UnitX : N.Vector3.Normalize(x);
        var y = N.Vector3.Cross(z, x);
        return new Quaternion(N.Quaternion.CreateFromRotationMatrix(
            new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color Lerp(Color c, Color d, float t) {
        t = Math.Clamp(t, 0, 1);
        return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
    }
    public override string ToString() => FormattableString.Invariant($"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})");
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Tan(float a) => MathF.Tan(a);

    // 2D gradient noise: a fixed shuffle picks one of four diagonal gradients at each lattice
    // corner; the faded blend of their slopes is mapped from -1..1 to 0..1.
    static readonly int[] perm = Perm();
    static int[] Perm() {
        var p = Enumerable.Range(0, 256).ToArray();
        new System.Random(7).Shuffle(p);
        return p;
    }
    static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
    static float Lerp(float a, float b, float t) => a + (b - a) * t;
    static float Grad(int x, int y, float dx, float dy) {
        int h = perm[(perm[x & 255] + y) & 255];
        return ((h & 1) == 0 ? dx : -dx) + ((h & 2) == 0 ? dy : -dy);
    }

    public static float PerlinNoise(float x, float y) {
        int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
        float dx = x - x0, dy = y - y0, u = Fade(dx);
        float a = Lerp(Grad(x0, y0, dx, dy), Grad(x0 + 1, y0, dx - 1, dy), u);
        float b = Lerp(Grad(x0, y0 + 1, dx, dy - 1), Grad(x0 + 1, y0 + 1, dx - 1, dy - 1), u);
        return (Lerp(a, b, Fade(dy)) + 1) / 2;
    }
}

public static class Random
{
    static readonly System.Random r = new System.Random();
    /// <summary>
    /// Stays below max, as NextDouble is under 1; Unity's float Random.Range can return max itself.
    /// </summary>
    public static float Range(float min, float max) => min + (float)r.NextDouble() * (max - min);
}
