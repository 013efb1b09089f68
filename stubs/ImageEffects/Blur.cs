// Stand-in for Unity Standard Assets' Blur image effect (renderer, not available here): only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
