// Stands in for the engine's value types: vectors, rotation, colour, rect, math and random numbers.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public float sqrMagnitude => x * x + y * y;

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
}

/// <summary>
/// Keeps only a z angle in degrees in this stub, unlike Unity's quaternion: Euler drops its x and
/// y, the product of two rotations adds their z angles, and a vector is turned about the z axis
/// only.
/// </summary>
public struct Quaternion {
    internal float z;

    public static Quaternion identity => new Quaternion();

    public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };

    public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.z + b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        double angle = q.z * Math.PI / 180;
        float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white => new Color(1, 1, 1);

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public static class ColorUtility {
    /// <summary>
    /// In this stub only '#' followed by 3, 4, 6 or 8 hex digits parses; Unity also accepts colour
    /// names such as "red".
    /// </summary>
    public static bool TryParseHtmlString(string htmlString, out Color color) {
        color = new Color();
        int length = htmlString == null ? 0 : htmlString.Length - 1, digits = length < 5 ? 1 : 2;
        if (length != 3 && length != 4 && length != 6 && length != 8 || htmlString[0] != '#') {
            return false;
        }
        float[] parts = { 0, 0, 0, 1 };
        for (int i = 0; i < length / digits; i++) {
            if (!int.TryParse(htmlString.AsSpan(1 + i * digits, digits), NumberStyles.AllowHexSpecifier, null, out int value)) {
                return false;
            }
            parts[i] = value * (digits == 1 ? 17 : 1) / 255f;
        }
        color = new Color(parts[0], parts[1], parts[2], parts[3]);
        return true;
    }
}

public struct Rect {
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

    public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
}

public static class Mathf {
    public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;

    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Abs(float f) => Math.Abs(f);
    public static float Floor(float f) => (float)Math.Floor(f);
    public static float Ceil(float f) => (float)Math.Ceiling(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random {
    private static readonly System.Random smRandom = new System.Random();

    public static float Range(float min, float max) => min + (max - min) * (float)(smRandom.Next() / (double)(int.MaxValue - 1));
    public static int Range(int min, int max) => max <= min ? min : smRandom.Next(min, max);
}
