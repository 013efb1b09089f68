// Stand-in for the CurvedUI asset (curved canvas renderer, not available here): the pointer query and ModifyZ.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CurvedUI
{
    public class CurvedUISettings : MonoBehaviour
    {
        /// <summary>The active objects under this canvas that carry a Graphic.</summary>
        public List<GameObject> GetObjectsUnderPointer()
        {
            var found = new List<GameObject>();
            foreach (var g in GetComponentsInChildren<Graphic>())
                if (!found.Contains(g.gameObject)) found.Add(g.gameObject);
            return found;
        }
    }

    public static class CurvedUIExtensionMethods
    {
        /// <summary>A copy of the vector with z replaced.</summary>
        public static Vector3 ModifyZ(this Vector3 v, float z) { return new Vector3(v.x, v.y, z); }
    }
}
