/*
 * Packs several 0..1 values into one float for vertex data by quantising each to a fixed bit width
 * and stacking the results as integer fields. Every overload tops out at 2^24 - 1, for example
 * 63*262144 + 63*4096 + 63*64 + 63 = 16777215, which is the range in which a float holds every
 * integer exactly.
 */
using UnityEngine;

//================================================
/// <summary>
/// Packer class.
/// для передачи данных в вершинный шейдер
/// </summary>
//================================================
public static class Packer
{
    public static float ToFloat(float x, float y, float z, float w)
    {
        return
            Mathf.FloorToInt(w * 63) * 262144 + // 2^18
            Mathf.FloorToInt(z * 63) * 4096 + // 2^12
            Mathf.FloorToInt(y * 63) * 64 + // 2^6
            Mathf.FloorToInt(x * 63); // 1
    }

    /// <summary>
    /// Only this overload clamps its components to 0..1; with 6 bits per field, 0.5 becomes
    /// floor(31.5) = 31.
    /// </summary>
    public static float ToFloat(Vector4 factor)
    {
        return ToFloat(Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y), Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    public static float ToFloat(float x, float y, float z)
    {
        return
            Mathf.FloorToInt(z * 255) * 65536 + // 2^16
            Mathf.FloorToInt(y * 255) * 256 + // 2^8
            Mathf.FloorToInt(x * 255); // 1
    }

    public static float ToFloat(float x, float y)
    {
        return
            Mathf.FloorToInt(y * 4095) * 4096 + // 2^12
            Mathf.FloorToInt(x * 4095); // 1
    }
}
