// Stand-in for the SSF screen-space fluid asset (renderer, not available here): holds what the game sets.
using UnityEngine;

namespace SSF
{
    public class SSFPro_FluidRenderer : MonoBehaviour
    {
        public float m_pointScale = 1f;
    }

    public class SSFPro_ComposeFluid : MonoBehaviour
    {
        public Color m_color = new Color(0.2f, 0.4f, 0.8f, 1f);
    }
}
