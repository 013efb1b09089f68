// Stand-in for the Amplify Bloom image effect (renderer, not available here): holds what the game sets.
using UnityEngine;

namespace AmplifyBloom
{
    public class AmplifyBloomEffect : MonoBehaviour
    {
        public float OverallThreshold = 0.5f;
    }
}
