/*
 * Adds up the player's travelled distance each frame and sends meters, kills and allies to the UI
 * each frame.
 */
using UnityEngine;

public class RecordsCounter : MonoBehaviour {
	public float meters;
	public int killedAnimals;
	public float killedReward;
	public int allies;
	public int spawnedAnimals;
	private Vector3 prevPlayerPos;

	private static RecordsCounter instance;

	public static RecordsCounter Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<RecordsCounter>();
			}
			return instance;
		}
	}

	private void Start () {
		meters = 0;
		killedAnimals = 0;
		allies = 0;
		// Starting from the current position stops the first frame from counting the distance from
		// the origin.
		prevPlayerPos = Player.Instance.transform.position;
	}

	void Update () {
		float delta = Vector3.Distance (Player.Instance.transform.position, prevPlayerPos);
		meters += delta;
		prevPlayerPos = Player.Instance.transform.position;

		UIController.Instance.UpdateRecords ((int) meters,killedAnimals,allies);
	}
}
