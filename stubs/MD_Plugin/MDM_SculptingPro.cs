// Stand-in for MD_Plugin's MDM_SculptingPro, the terrain-sculpting component (third-party asset, not available here): the called members, working.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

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

        // The collider follows this object's own copy of the mesh from the start (not a shared prefab mesh).
        void Awake() { SS_CallRefreshMeshColliderCorout(); }

        // The brush follows the mouse over this ground; mouse 0 held raises, mouse 1 held lowers (not over the UI).
        void Update()
        {
            var cam = Camera.main;
            var hit = new RaycastHit();
            bool over = cam != null && Physics.RaycastSolid(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, Physics.DefaultRaycastLayers)
                && hit.collider.gameObject == gameObject;
            if (childrenrerbrush != null) childrenrerbrush.enabled = over;
            if (!over) return;
            if (SS_BrushProjection != null) SS_BrushProjection.transform.position = hit.point;
            var events = EventSystem.current;
            if (events != null && events.IsPointerOverGameObject()) return;
            if (Input.GetMouseButton(0)) SS_Funct_DoSculpting(hit.point, Vector3.down, SS_BrushSize, SS_BrushStrength, SS_State_Internal.Raise);
            else if (Input.GetMouseButton(1)) SS_Funct_DoSculpting(hit.point, Vector3.down, SS_BrushSize, SS_BrushStrength, SS_State_Internal.Lower);
        }

        public void SS_CallRefreshMeshColliderCorout()
        {
            var filter = GetComponent<MeshFilter>();
            var col = GetComponent<MeshCollider>();
            if (filter != null && filter.sharedMesh != null && col != null) col.sharedMesh = filter.mesh;
        }

        // Moves the vertices within radius of point (world units: radius and strength are in tenths) along direction (Lower)
        // or against it (Raise), strength tenths of a unit per second at the centre, falling off smoothly to 0 at the radius.
        public void SS_Funct_DoSculpting(Vector3 point, Vector3 direction, float radius, float strength, SS_State_Internal state)
        {
            var filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null || state == SS_State_Internal.None || radius <= 0) return;
            var mesh = filter.mesh;
            var verts = StoredVertices.Count == mesh.vertexCount ? StoredVertices.ToArray() : mesh.vertices;
            float r = radius / 10f, step = strength / 10f * Time.deltaTime * (state == SS_State_Internal.Raise ? -1 : 1);
            var t = transform;
            var o = t.TransformPoint(Vector3.zero);
            Vector3 ax = t.TransformPoint(Vector3.right) - o, ay = t.TransformPoint(Vector3.up) - o, az = t.TransformPoint(Vector3.forward) - o;
            var localDir = t.InverseTransformPoint(o + direction.normalized) - t.InverseTransformPoint(o);
            o -= point;
            for (int i = 0; i < verts.Length; i++)
            {
                var v = verts[i];
                float dx = o.x + ax.x * v.x + ay.x * v.y + az.x * v.z, dy = o.y + ax.y * v.x + ay.y * v.y + az.y * v.z, dz = o.z + ax.z * v.x + ay.z * v.y + az.z * v.z;
                float dd = dx * dx + dy * dy + dz * dz;
                if (dd >= r * r) continue;
                float x = (float)System.Math.Sqrt(dd) / r;
                verts[i] = v + localDir * (step * (1 - x * x * (3 - 2 * x)));
            }
            mesh.vertices = verts;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            StoredVertices.Clear();
            StoredVertices.AddRange(verts);
            ThreatedPoints = verts;
            SS_CallRefreshMeshColliderCorout();
        }
    }
}
