using UnityEngine; 

public class LevelComplete : MonoBehaviour {
	public static LevelComplete instance; 
	public UILabel  score;
 
	public GameObject[]stars = new GameObject[3];
	// Use this for initialization
	void Awake () {
		
		// Set in Awake so DataManager can reach the score label.
		instance = this; 
	
	}
	
	// Update is called once per frame
	void Update () {
	 
	}
	 
}
