// Stand-in for the MD_Plugin terrain sculpting component (third-party asset, not available here). SKELETON.
using System.Collections.Generic;
using UnityEngine;

namespace MD_Plugin
{
    public class MDM_SculptingPro : MonoBehaviour
    {
        public enum SS_State_Internal { None, Raise, Lower }
        public GameObject SS_BrushProjection;
        public ParticleSystem BrushParticle;
        public Vector3[] ThreatedPoints;
        public List<Vector3> StoredVertices = new List<Vector3>();
        public float SS_BrushSize = 50;
        public float SS_BrushStrength = 1;
        public Renderer childrenrerbrush;

        public void SS_CallRefreshMeshColliderCorout() { }
        public void SS_Funct_DoSculpting(Vector3 point, Vector3 direction, float radius, float strength, SS_State_Internal state) { }
    }
}
