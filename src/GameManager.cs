/*
 * Persists across scene loads, writes default coin and truck prefs when no coin total is saved,
 * and loads a scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
	public enum gameSates
	{
		menu=0,
		upgrade,
		leveselection,
		ingame,
		levelWin,
		levelFail,
		gameComplete
	}
	public static gameSates buttonClick;
	public static GameManager instance;
	public bool deleteData=false;
	public int totalCoinsNumber=100000;

	[HideInInspector]
	public string TotalCoins="TotalCoins";
	[HideInInspector]
	public string TruckID="TruckId";
		void Awake()
		{
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
		void Start(){
			// Deleting all prefs first makes init find no coin key and rewrite every default.
			if(deleteData)
			  PlayerPrefs.DeleteAll();
			init ();//initilize all variables on first time
		}

		void init()
		{
			if(PlayerPrefs.HasKey(TotalCoins))
			{


			}
			else
			{
				PlayerPrefs.SetInt (TotalCoins,totalCoinsNumber);
				// Writes TruckId0 as 0 and TruckId1 to TruckId4 as 1.
				for(int i=0;i<5;i++)
				{
					if(i==0)
					{
						PlayerPrefs.SetInt(TruckID+i,0);
					}
					else
					{
						PlayerPrefs.SetInt(TruckID+i,1);
					}
				}

			}

		}
		/// <summary>
		/// Run via StartCoroutine; loads two seconds after starting.
		/// </summary>
		public IEnumerator changeScene(string sceneName)
		{
			yield return new WaitForSeconds (2);
			Application.LoadLevel (sceneName);
		}
	
}
