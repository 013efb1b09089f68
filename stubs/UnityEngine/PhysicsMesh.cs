// Stand-in for Unity's MeshCollider (Unity engine, not available here): the mesh as it is now, with a cell grid for fast rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        [NonSerialized] MeshCells cells;

        // The mesh as it is now; without one of its own, the MeshFilter's, as Unity assigns it when the collider is added.
        internal Mesh CurrentMesh()
        {
            // With no sharedMesh, this stub reads the MeshFilter's mesh on every query, so it
            // follows any later change of that mesh. Unity copies the MeshFilter's mesh into
            // sharedMesh once, when the collider is added, and keeps it.
            if (sharedMesh != null) return sharedMesh;
            var f = GetComponent<MeshFilter>();
            return f != null ? f.sharedMesh : null;
        }

        MeshCells Cells()
        {
            var m = CurrentMesh();
            if (m == null || m.vertexCount == 0) return null;
            var v = MeshCells.VerticesOf(m);
            // The cells are rebuilt whenever the vertex or triangle array is replaced, so the
            // collider follows edits to its mesh. Unity's MeshCollider keeps the shape it baked
            // until sharedMesh is assigned again.
            if (cells == null || cells.verts != v || cells.tris != m.triangles) cells = MeshCells.Build(v, m.triangles, cells);
            return cells;
        }

        // A plain ray (the radius is not used) against the triangles, both sides.
        internal override bool Cast(Vector3 o, Vector3 d, float radius, out ShapeHit h)
        {
            h = default(ShapeHit);
            var c = Cells();
            if (c == null) return false;
            var tr = transform;
            var lo = tr.InverseTransformPoint(o);
            var ld = tr.InverseTransformPoint(o + d) - lo;
            float u, w; int tri;
            if (!c.Raycast(lo, ld, out h.t, out u, out w, out tri)) return false;
            var v = c.verts; int ia = c.tris[tri], ib = c.tris[tri + 1], ic = c.tris[tri + 2];
            h.point = o + d * h.t;
            var n = Vector3.Cross(tr.TransformVector(v[ib] - v[ia]), tr.TransformVector(v[ic] - v[ia])).normalized;
            h.normal = Vector3.Dot(n, d) > 0 ? -n : n;
            var uv = CurrentMesh().uv;
            if (uv != null && uv.Length == v.Length) h.uv = uv[ia] * (1 - u - w) + uv[ib] * u + uv[ic] * w;
            return true;
        }

        // Tight bounds of the current vertices in world space.
        internal override Bounds WorldBounds()
        {
            var c = Cells();
            return c == null ? base.WorldBounds() : c.WorldBounds(transform);
        }
    }

    // A mesh's triangles binned on a grid over the two widest axes of its local bounds. The mesh's vertex array is replaced
    // (never changed in place) whenever its vertices are set, so the array itself tells when to rebuild.
    sealed class MeshCells
    {
        // The mesh's own vertex array, without the copy Mesh.vertices makes.
        internal static Vector3[] VerticesOf(Mesh m) { return m.RawVertices; }

        internal Vector3[] verts;
        internal int[] tris;
        Vector3 min, max;
        int ua, va, nu, nv;
        float cu, cv;
        List<int>[] grid;
        Vector3[] boundsPose;
        Bounds worldBounds;

        internal static MeshCells Build(Vector3[] v, int[] tris, MeshCells old)
        {
            var c = new MeshCells { verts = v, tris = tris };
            Vector3 mn = v[0], mx = v[0];
            foreach (var p in v) { mn = Vector3.Min(mn, p); mx = Vector3.Max(mx, p); }
            c.min = mn; c.max = mx;
            // Vertices moved only across the grid (a sculpted ground): the cells still hold.
            if (old != null && old.tris == tris && old.verts.Length == v.Length && SamePlan(old, v))
            {
                c.ua = old.ua; c.va = old.va; c.nu = old.nu; c.nv = old.nv; c.cu = old.cu; c.cv = old.cv; c.grid = old.grid;
                return c;
            }
            var size = mx - mn;
            int wa = size.x <= size.y && size.x <= size.z ? 0 : size.y <= size.z ? 1 : 2;
            c.ua = wa == 0 ? 1 : 0; c.va = wa == 2 ? 1 : 2;
            int n = Math.Max(1, Math.Min(256, (int)Math.Sqrt(tris.Length / 6.0)));
            c.nu = size[c.ua] > 0 ? n : 1; c.nv = size[c.va] > 0 ? n : 1;
            c.cu = size[c.ua] > 0 ? size[c.ua] / c.nu : 1; c.cv = size[c.va] > 0 ? size[c.va] / c.nv : 1;
            c.grid = new List<int>[c.nu * c.nv];
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                int a = tris[i], b = tris[i + 1], d = tris[i + 2];
                if (a >= v.Length || b >= v.Length || d >= v.Length) continue;
                int u0 = c.CellU(Math.Min(v[a][c.ua], Math.Min(v[b][c.ua], v[d][c.ua]))), u1 = c.CellU(Math.Max(v[a][c.ua], Math.Max(v[b][c.ua], v[d][c.ua])));
                int v0 = c.CellV(Math.Min(v[a][c.va], Math.Min(v[b][c.va], v[d][c.va]))), v1 = c.CellV(Math.Max(v[a][c.va], Math.Max(v[b][c.va], v[d][c.va])));
                for (int iu = u0; iu <= u1; iu++)
                    for (int iv = v0; iv <= v1; iv++) (c.grid[iv * c.nu + iu] ?? (c.grid[iv * c.nu + iu] = new List<int>())).Add(i);
            }
            return c;
        }

        static bool SamePlan(MeshCells old, Vector3[] v)
        {
            var ov = old.verts;
            for (int i = 0; i < v.Length; i++) if (v[i][old.ua] != ov[i][old.ua] || v[i][old.va] != ov[i][old.va]) return false;
            return true;
        }

        int CellU(float x) { return Math.Max(0, Math.Min(nu - 1, (int)((x - min[ua]) / cu))); }
        int CellV(float x) { return Math.Max(0, Math.Min(nv - 1, (int)((x - min[va]) / cv))); }

        // The nearest triangle along the local ray (any length direction; t in its units), walking the cells it crosses.
        internal bool Raycast(Vector3 o, Vector3 d, out float best, out float bu, out float bw, out int hit)
        {
            best = float.PositiveInfinity; bu = bw = 0; hit = -1;
            var pad = Vector3.one * (1e-4f * (1 + (max - min).magnitude));
            float t0, t1; int axis;
            if (!Physics.Slab(o, d, min - pad, max + pad, out t0, out t1, out axis)) return false;
            t0 = Math.Max(0, t0);
            float du = d[ua], dv = d[va];
            int iu = CellU(o[ua] + du * t0), iv = CellV(o[va] + dv * t0);
            int su = du > 0 ? 1 : -1, sv = dv > 0 ? 1 : -1;
            float nextU = Math.Abs(du) < 1e-12f ? float.PositiveInfinity : (min[ua] + (iu + (su > 0 ? 1 : 0)) * cu - o[ua]) / du;
            float nextV = Math.Abs(dv) < 1e-12f ? float.PositiveInfinity : (min[va] + (iv + (sv > 0 ? 1 : 0)) * cv - o[va]) / dv;
            float stepU = cu / Math.Abs(du), stepV = cv / Math.Abs(dv);
            while (true)
            {
                var cell = grid[iv * nu + iu];
                if (cell != null) foreach (int i in cell) Triangle(o, d, i, ref best, ref bu, ref bw, ref hit);
                float exit = Math.Min(nextU, nextV);
                if (best <= exit || exit > t1) break;
                if (nextU < nextV) { iu += su; nextU += stepU; if (iu < 0 || iu >= nu) break; }
                else { iv += sv; nextV += stepV; if (iv < 0 || iv >= nv) break; }
            }
            return hit >= 0;
        }

        void Triangle(Vector3 o, Vector3 d, int i, ref float best, ref float bu, ref float bw, ref int hit)
        {
            Vector3 a = verts[tris[i]], e1 = verts[tris[i + 1]] - a, e2 = verts[tris[i + 2]] - a;
            var p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-15f) return;
            float inv = 1f / det;
            var s = o - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0 || u > 1) return;
            var q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(d, q) * inv;
            if (w < 0 || u + w > 1) return;
            float t = Vector3.Dot(e2, q) * inv;
            if (t < 0 || t >= best) return;
            best = t; bu = u; bw = w; hit = i;
        }

        internal Bounds WorldBounds(Transform tr)
        {
            var o = tr.TransformPoint(Vector3.zero);
            var pose = new[] { o, tr.TransformPoint(Vector3.right) - o, tr.TransformPoint(Vector3.up) - o, tr.TransformPoint(Vector3.forward) - o };
            if (boundsPose != null && boundsPose[0].Equals(pose[0]) && boundsPose[1].Equals(pose[1]) && boundsPose[2].Equals(pose[2]) && boundsPose[3].Equals(pose[3])) return worldBounds;
            Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), mx = -mn;
            foreach (var v in verts)
            {
                var p = o + pose[1] * v.x + pose[2] * v.y + pose[3] * v.z;
                mn = Vector3.Min(mn, p); mx = Vector3.Max(mx, p);
            }
            boundsPose = pose;
            return worldBounds = new Bounds((mn + mx) * 0.5f, mx - mn);
        }
    }
}
