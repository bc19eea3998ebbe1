/*
 * Plays game sound effects from inspector-assigned audio sources, each one only when the saved
 * "SOUND" preference is "ON". Other scripts reach it through the static instance, which is set in
 * Start.
 */
using UnityEngine;

public class SoundManger : MonoBehaviour
{
	public static SoundManger instance;
	public AudioSource engineSound;
	public AudioSource crackSound;
	public AudioSource crowdSound;
	public AudioSource hitSound;
	public AudioSource coinSound;
	public AudioSource starsSound;
	public AudioSource checkPointSound;
	public AudioSource tireLandSound;

	// Use this for initialization
	void Start ()
	{
		instance = this;

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void EngineSound()
	{
		// The preference is read on every call, so changing it takes effect at once.
		if (PlayerPrefs.GetString ("SOUND") == "ON") {

			engineSound.Play ();
		} 

	}

	/// <summary>
	/// A crash plays the crack, crowd and hit sounds together and silences the engine.
	/// </summary>
	public void GameOverSound()
	{
		if (PlayerPrefs.GetString ("SOUND") == "ON") {
			crackSound.Play ();
			crowdSound.Play ();
			hitSound.Play ();

			engineSound.Stop ();

		} 
	}

	public void CoinSound()
	{
		if (PlayerPrefs.GetString ("SOUND") == "ON") {
			
			coinSound.Play ();

		} 
	}

	public void StarSound()
	{
		if (PlayerPrefs.GetString ("SOUND") == "ON") {

			starsSound.Play ();
			// Collecting stars also ends the engine sound.
			engineSound.Stop ();

		} 
	}

	public void PlayCheckPointSound()
	{
		if (PlayerPrefs.GetString ("SOUND") == "ON") {

			checkPointSound.Play ();

		} 

	}

	public void PlayTireLandSound()
	{
		if (PlayerPrefs.GetString ("SOUND") == "ON") {

			tireLandSound.Play ();

		} 
	}

}
