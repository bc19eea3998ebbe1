/*
 * Keeps the ride's score and coin count, and the last bike awakened.
 */
using UnityEngine;

public class BikeController : MonoBehaviour
{
	public static int score;
	public static int coinsCollected;
	public static BikeController instance;
	public GameObject characterRagdoll;

	void Awake ()
	{
		instance = this;
	}
}
