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
		// heigrnd 5 and x, z from -4 to 3, an 8 by 8 grid that is not centred on zero.
		int heigrnd = (int)Mathf.Round((gmmngr.GameFogSizePerGround [gmmngr.SelectedTypeIndex] / 2f));			
		int fogMax = heigrnd;
		List<Vector3> allDetectedPoints = new List<Vector3>();

		for (int xx = -fogMax + 1; xx < fogMax - 1; xx++) {				
			for (int zz = -fogMax + 1; zz < fogMax - 1; zz++) {
				// Note the grid x counter feeds world z and the z counter feeds world x; rays
				// start at height 25, so anything above that is missed.
				Ray my1mr = new Ray (new Vector3(zz, 25, xx), Vector3.down);
				RaycastHit hitmy1Info = new RaycastHit ();
				if ((Physics.SphereCast(my1mr, 1, out hitmy1Info, Mathf.Infinity, gmmngr.GloballyAllowedLayersForObjects)) && (hitmy1Info.collider)) {						
					//if it is an object that is not human, skip
					if (
						(hitmy1Info.collider.transform.root.GetComponent<GenericObject> ()) 
						&&
						(!hitmy1Info.collider.transform.root.GetComponent<GenericObject> ().gg_IsHuman)
					)
						continue;
					//if underwater, ignore
					if ((hitmy1Info.point.y) < (gmmngr.ss_WaterObjects [0].transform.position.y)) {							
						continue;
					}

					allDetectedPoints.Add (hitmy1Info.point);
				}
			}
		}				

		if (allDetectedPoints.Count > 0) {

			// Nearest by squared distance to Sender, which gives the same order as true distance
			// without a square root.
			Vector3 returndata = allDetectedPoints
				.OrderBy(t => (t-Sender).sqrMagnitude)
					.FirstOrDefault();

			return returndata;
		} else
			return Vector3.zero;
		
	}

	public bool checkMyPosition(Vector3 transfpos) {

		Ray my1mr = new Ray(new Vector3 (transfpos.x, 25, transfpos.z), Vector3.down);
		RaycastHit hitmy1Info = new RaycastHit ();
		if ((Physics.SphereCast(my1mr, 1, out hitmy1Info, Mathf.Infinity, gmmngr.GloballyAllowedLayersForObjects)) && (hitmy1Info.collider)) {						
			
			if (
				(hitmy1Info.collider.transform.root.GetComponent<GenericObject> ()) 
				&&
				(!hitmy1Info.collider.transform.root.GetComponent<GenericObject> ().gg_IsHuman)
			)
				return false;
			
			//if underwater, ignore
			if ((hitmy1Info.point.y) < (gmmngr.ss_WaterObjects [0].transform.position.y))
				return false;

		}
			
		// A cast that hits nothing counts as usable.
		return true;
	}
}
