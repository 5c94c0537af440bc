/*
 * Runs the training level: StartHandler starts a coroutine that starts the level after one second
 * and sends two bird swarms two seconds later. On each update, T or Z adds an item to the
 * inventory bar.
 */
using UnityEngine;
using System.Collections;

public class Training : CoreScript {
	
	public Training() {}
	
	/*************************************************************************************************
	* STANDARD METHODS OF INHERITANCE
	*************************************************************************************************/

	public override void StartHandler ()
	{
		StartCoroutine("IntroScript");
	}
	
	IEnumerator IntroScript() {

		yield return new WaitForSeconds(1f);
		StartLevel();
		yield return new WaitForSeconds(2f);
		Bird.CreateSwarm(new Vector3(-50, 25, 25), BlockField.I.gameObject, 1, 20, 0.7f);
		Bird.CreateSwarm(new Vector3(-60, 25, 25), BlockField.I.gameObject, 1, 20, 0.7f);

	}

	#region UPDATE

	public override void UpdateHandler() {
		if(Input.GetKeyDown(KeyCode.T)) {
			// Item ids 4 and 17 are passed as they are; T is checked first, so pressing both keys
			// in one frame adds only item 4.
			ItemBar.INVENTAR.AddItem(4);
		}
		else if( Input.GetKeyDown(KeyCode.Z) ) {
			ItemBar.INVENTAR.AddItem(17);
		}
	}

	#endregion

}
