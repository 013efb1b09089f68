// Stand-in for the FogVolume asset (volumetric fog renderer, not available here): holds what the game sets.
using UnityEngine;

public class FogVolume : MonoBehaviour
{
    public Vector3 fogVolumeScale = new Vector3(20, 20, 20);
    public float NoiseIntensity = 0.3f;
    public float Coverage = 1.5f;
    public float BaseTiling = 1f;
    public float _3DNoiseScale = 20f;
    public Vector4 Speed = new Vector4(1, 0, 0, 0);
    public float Visibility = 30f;
    public Color FogMainColor = Color.white;
    public float GradMin2 = 0.5f;
    public Color _AmbientColor = Color.white;
}

public class FogVolumeRenderer : MonoBehaviour
{
    public int _Downsample = 1;
}
