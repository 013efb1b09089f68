using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildLogic : MonoBehaviour {

	GameManager gmmngr;

	void Awake() {
		gmmngr = this.GetComponent<GameManager> ();
	}

	public Vector3 getMyPosition(Vector3 Sender) {
		// The half-size is rounded to an int, so the grid is only whole units; a size of 10 gives
		// fogMax 5 and x, z from -4 to 3, an 8 by 8 grid that is not centred on zero.
		int fogMax = (int)Mathf.Round((gmmngr.GameFogSizePerGround [gmmngr.SelectedTypeIndex] / 2f));			
		List<Vector3> allDetectedPoints = new List<Vector3>();

		for (int xx = -fogMax + 1; xx < fogMax - 1; xx++) {				
			for (int zz = -fogMax + 1; zz < fogMax - 1; zz++) {
				// Note the grid x counter feeds world z and the z counter feeds world x; rays
				// start at height 25, so anything above that is missed.
				Ray ray = new Ray (new Vector3(zz, 25, xx), Vector3.down);
				RaycastHit hitInfo = new RaycastHit ();
				if ((Physics.SphereCast(ray, 1, out hitInfo, Mathf.Infinity, gmmngr.GloballyAllowedLayersForObjects)) && (hitInfo.collider)) {						
					//if it is an object that is not human, skip
					if (
						(hitInfo.collider.transform.root.GetComponent<GenericObject> ()) 
						&&
						(!hitInfo.collider.transform.root.GetComponent<GenericObject> ().gg_IsHuman)
					)
						continue;
					//if underwater, ignore
					if ((hitInfo.point.y) < (gmmngr.ss_WaterObjects [0].transform.position.y)) {							
						continue;
					}

					allDetectedPoints.Add (hitInfo.point);
				}
			}
		}				

		if (allDetectedPoints.Count > 0) {

			// Nearest by squared distance to Sender, which gives the same order as true distance
			// without a square root.
			return allDetectedPoints
				.OrderBy(t => (t-Sender).sqrMagnitude)
					.FirstOrDefault();
		} else
			return Vector3.zero;
		
	}

	public bool checkMyPosition(Vector3 transfpos) {

		Ray ray = new Ray(new Vector3 (transfpos.x, 25, transfpos.z), Vector3.down);
		RaycastHit hitInfo = new RaycastHit ();
		if ((Physics.SphereCast(ray, 1, out hitInfo, Mathf.Infinity, gmmngr.GloballyAllowedLayersForObjects)) && (hitInfo.collider)) {						
			
			if (
				(hitInfo.collider.transform.root.GetComponent<GenericObject> ()) 
				&&
				(!hitInfo.collider.transform.root.GetComponent<GenericObject> ().gg_IsHuman)
			)
				return false;
			
			//if underwater, ignore
			if ((hitInfo.point.y) < (gmmngr.ss_WaterObjects [0].transform.position.y))
				return false;

		}
			
		// A cast that hits nothing counts as usable.
		return true;
	}
}
