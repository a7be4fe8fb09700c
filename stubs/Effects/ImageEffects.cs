// Stands in for the Colorful image effects (CC_Wiggle, CC_Kuwahara, CC_AnalogTV) and Unity's Standard Assets image effects: renderer parts that only hold their values here.
using UnityEngine;

public class CC_Wiggle : MonoBehaviour
{
    public float timer;
    public float scale;
}

public class CC_Kuwahara : MonoBehaviour
{
    public int radius;
}

public class CC_AnalogTV : MonoBehaviour
{
    public float cubicDistortion;
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Base of the standard image effects. The scripts name only this namespace, not its effects.
    /// </summary>
    public class PostEffectsBase : MonoBehaviour
    {
    }
}
