using UnityEngine;

public class LevelEditor : MonoBehaviour
{
	// The level button's lock, its child 1; DataManager.OnStart unlocks it.
	public GameObject levelLock;
}
