/*
 * For task 0, marks a scenario task done when a collider carrying MDM_SculptingPro stays inside
 * this trigger. GameManager is notified four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioTasks : MonoBehaviour {
	public int LevelTask;
	public bool isTrigger;
	public GameManager gmmngr;
	public bool taskDone;

	public void OnTriggerStay(Collider other){
		if (taskDone)
			return;
		if (!isTrigger)
			return;
		if (LevelTask == 0) {
			if (other.GetComponent<MD_Plugin.MDM_SculptingPro> ()) {
				StartCoroutine (DoneDelay ());
				// Set at once, so later physics steps start no second coroutine.
				taskDone = true;
			}
		}
	}
	IEnumerator DoneDelay(){
		yield return new WaitForSeconds (4f);
		gmmngr.SCENARIO_TaskDone ();
		yield return null;
	}
}
