/*
 * Keeps level progress in PlayerPrefs through static state that both methods share. OnStart
 * unlocks level buttons up to the highest level played. On a first run, before any
 * "LevelCompleted" key exists, it unlocks only level one and writes "Lvl1" to "Lvl36".
 * OnLevelComplete saves the finished level and the next one, then returns the next level number.
 */
using UnityEngine; 
public class DataManager  {

	//player data
	public static DataStore  ds;

	//level number
	public static  string data;

	/// <summary>
	/// Highest level reached; it rises only when the saved "Level_Played" value is larger.
	/// </summary>
	private static int max=1;
	public static void OnStart( int  currentLevel  )
	{  
		Debug.Log(""+PlayerPrefs.HasKey("LevelCompleted"));
		if(max< PlayerPrefs.GetInt("Level_Played") )
		{
			max = PlayerPrefs.GetInt("Level_Played");
			currentLevel =max;
		} 
		else 
		{
			currentLevel = max;
			
			// At 36, progress wraps back to level 1 in both the saved key and max.
			if(max == 36)
			{
				PlayerPrefs.SetInt("Level_Played",1);
				max = 1;
			}
		}
		
		if(PlayerPrefs.HasKey("LevelCompleted"))
		{
			for(int i = 1;i<=max;i++)
			{
				// Levels is zero-based, so a max of 3 unlocks Levels[0] to Levels[2].
				UIManager.instance.Levels[i-1].GetComponent<LevelEditor>().levelLock.SetActive(false);
			}
		} 
		else
		{
			Debug.Log(""+PlayerPrefs.HasKey("LevelCompleted"));
			ds =new DataStore(1,false,false,0);
			data = "1";
				PlayerPrefs.SetString("Lvl1",data);
		UIManager.instance.Levels[1-1].GetComponent<LevelEditor>().levelLock.SetActive(false);
		for(int  j=2; j<=36; j++)
		{
			    ds =new DataStore(j,true,false,0);
				data = j.ToString();
				PlayerPrefs.SetString("Lvl"+j,data);
		}
		}
			
		Debug.Log("This is max No:="+PlayerPrefs.GetInt("Level_Played"));

	}

// level completed
	public static int OnLevelComplete(int currentLevel ,string currentLevelName , int  starsCollected ) 
{
		//getting the current lvl number from the scene name
		string lvl = currentLevelName.Substring(5);
		
		ds =new DataStore(currentLevel, false,false,0);
		
		if(!ds.isLevelCompleted)   
		{ 
		// Setting this key sends later OnStart calls into the unlock branch.
		PlayerPrefs.SetInt("LevelCompleted",Application.loadedLevel);
		ds =new DataStore(currentLevel,false,true,starsCollected);
		data = currentLevel.ToString();
		PlayerPrefs.SetString("Lvl"+currentLevel ,data); 

		LevelComplete.instance.score.text =  BikeController.score.ToString();
		
		currentLevel =currentLevel+1; 

		ds =new DataStore(currentLevel,false,false,0);
		data = currentLevel.ToString();
		PlayerPrefs.SetString("Lvl" + currentLevel ,data); 
		}
		else
		// level replayed with more stars
		{
			if(ds.star < starsCollected)
			{
				// The level number comes from the scene name after its first five characters.
				ds =new DataStore(int.Parse(lvl), false,true,starsCollected);
				data = lvl ;
				PlayerPrefs.SetString("Lvl"+int.Parse(lvl) ,data); 
			}
		
		}
		return currentLevel;
}
}
