using UnityEngine;
using UnityEngine.UI;

namespace CurvedUI
{
	public class CurvedUILaserBeam : MonoBehaviour
	{
		[SerializeField] Transform LaserBeamTransform;
		[SerializeField] Transform LaserBeamDot;
		[SerializeField] bool hideWhenNotAimingAtCanvas;

		protected void Update() {
			Ray ray = new Ray(transform.position, transform.forward);

			// CALUCLATE THE LENGTH OF THE BEAM BASED ON RAYCAST DISTANCE
			if (LaserBeamTransform && LaserBeamDot) {
				// 10000 is both the raycast reach and the beam length when nothing is hit and
				// hiding is off.
				float distance = 10000;
				RaycastHit hitInfo;
				if (Physics.Raycast(ray, out hitInfo, distance)) {

					distance = Vector3.Distance(hitInfo.point, transform.position);
					CurvedUISettings cui = hitInfo.collider.GetComponentInParent<CurvedUISettings>();

					// CHECK IF ITS HITTING A CURVED UI CANVAS, AND IF THERE ARE CLICKABLE OBJECTS UNDER RAYCAST, IF NOT, HIDE LASER BEAMS
					if (cui != null) {
						int hits = cui.GetObjectsUnderPointer().FindAll(x => x.GetComponent<Graphic>() != null && x.GetComponent<Graphic>().depth != -1).Count;
						// With nothing counted under the pointer, the beam runs the full 10000
						// instead of stopping at the panel.
						distance = hits == 0 ? 10000 : Vector3.Distance(hitInfo.point, transform.position);
					}
					else if (hideWhenNotAimingAtCanvas) {
						distance = 0;
					}
				}
				else if (hideWhenNotAimingAtCanvas) {
					distance = 0;
				}

				// Only Z scale changes, so a distance of 0 collapses the beam.
				LaserBeamTransform.localScale = LaserBeamTransform.localScale.ModifyZ(distance);
			}
		}
	}

}
