using UnityEngine;

namespace Essential_Kit
{
	/// <summary>
	/// While EnableRotation is set, turns this transform by mouse movement: yaw round the world up
	/// axis, pitch round its own right axis.
	/// </summary>
	public class EssKIT_Camera : MonoBehaviour
	{
		public bool EnableRotation;
		public float Sensitivity = 3f;

		void Update()
		{
			if (!EnableRotation)
				return;
			transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * Sensitivity, Space.World);
			transform.Rotate(Vector3.right, -Input.GetAxis("Mouse Y") * Sensitivity, Space.Self);
		}
	}
}
