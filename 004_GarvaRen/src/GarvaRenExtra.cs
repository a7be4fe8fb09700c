using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Random tools that we don't want in a static class
/// </summary>
[AddComponentMenu("GarvaRen/Tools/Extra")]
public class GarvaRenExtra
{
    /// <summary>
    /// Returns the normalized value of time based on start and end-time
    /// </summary>
    /// <param name="start">value of animation-start</param>
    /// <param name="end">value of animation-end</param>
    /// <param name="time">current time value</param>
    /// <returns>the normalized value (between 0.0f and 1.0f)</returns>
    public static float GetNormalizedTime(float start, float end, float time)
    {
        // Clamping with ordered bounds lets start be larger than end, so reversed ranges also map
        // to 0..1.
        if (start < end)
            time = Mathf.Clamp(time, start, end);
        else
            time = Mathf.Clamp(time, end, start);

        //lerp
        time = Mathf.Abs(time - start) / GetDistance(start, end);

        //return
        if (!float.IsNaN(time))
            return time;
        else
            return 0.0f;
    }

    /// <summary>
    /// Returns the absolute value of two float values
    /// </summary>
    /// <param name="d1"></param>
    /// <param name="d2"></param>
    /// <returns></returns>
    public static float GetDistance(float d1, float d2)
    {
        return (Mathf.Abs(d1 - d2));
    }

    /// <summary>
    /// Returns the normalized direction from a vector (X/Y direction only)
    /// </summary>
    /// <param name="dir">direction to normalize</param>
    /// <returns>normalized vector</returns>
    public static Vector3 GetNormalizedDir(Vector3 dir)
    {
        // Ties, including a zero vector, fall to the Y branch; Mathf.Sign(0) is 1, so a zero
        // vector yields (0, 1, 0).
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            return (new Vector3(Mathf.Sign(dir.x), 0f, 0f));
        }
        else
        {
            return (new Vector3(0f, Mathf.Sign(dir.y), 0f));
        }
    }

    /// <summary>
    /// Returns the normalized direction from a vector (X/Y direction only)
    /// </summary>
    /// <param name="dir">direction to normalize</param>
    /// <returns>normalized vector</returns>
    public static Vector2 GetNormalizedDir(Vector2 dir)
    {
        // Same rule as the Vector3 overload: ties go to Y and a zero vector gives (0, 1).
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            return (new Vector2(Mathf.Sign(dir.x), 0f));
        }
        else
        {
            return (new Vector2(0f, Mathf.Sign(dir.y)));
        }
    }

    /// <summary>
    /// Returns the int value of player the object name.
    /// Just to avoid weird enum stuff when loading level
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static int Name2PlayerInt(string name)
    {
        // Checks run in order, so a name containing both words maps to 0; any other name,
        // including an empty one, maps to 2.
        if (name.Contains("Husk"))
        {
            return 0;
        }
        else if (name.Contains("Spooner"))
        {
            return 1;
        }
        else
            return 2;
    }
}
