// Stands in for the iTween tweening library: RotateAdd turns an object by the added angles over the given time (linear).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 amount;
    private float time;
    private float elapsed;

    /// <summary>
    /// Pairs the arguments as name, value, name, value...
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>
    /// Adds "x", "y" and "z" degrees to the target's local rotation over "time" seconds (default 1).
    /// </summary>
    public static void RotateAdd(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.amount = new Vector3(Get(args, "x", 0f), Get(args, "y", 0f), Get(args, "z", 0f));
        tween.time = Get(args, "time", 1f);
    }

    private static float Get(Hashtable args, string name, float fallback)
    {
        return args.Contains(name) ? Convert.ToSingle(args[name]) : fallback;
    }

    private void Update()
    {
        float step = Mathf.Min(Time.deltaTime, time - elapsed);
        elapsed += step;
        transform.localRotation = transform.localRotation * Quaternion.Euler(amount * (time > 0f ? step / time : 1f));
        if (elapsed >= time)
            Destroy(this);
    }
}
