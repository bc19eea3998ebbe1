using UnityEngine;

public class GameManager : MonoBehaviour
{
	public static GameManager instance;
	// Where the level's bike starts; set in the scene.
	public Transform spawnPoint;

	void Awake ()
	{
		instance = this;
	}

	// Puts the crashed bike back at the spawn point and shows it again.
	public void GenrateNewBike ()
	{
		BikeController.instance.transform.localPosition = spawnPoint.localPosition;
		BikeController.instance.gameObject.SetActive (true);
	}
}
