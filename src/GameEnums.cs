/*
 * Shares the current level number and a set of string constants, such as Quality, Music,
 * TotalLevelUnlocked and LevelSelected, as statics that any script can read.
 */
using UnityEngine;

public static class GameEnums  {

	/// <summary>
	/// Starts at 0 until some script assigns it.
	/// </summary>
	public static int currentLevel;

	public  static string Quality = "Quality";
	public  static string Control = "Control";
	public  static string Music = "Music";
    public static string FirstRun = "FirstRun";
    public static string TotalLevelUnlocked= "TotalLevelUnlocked";
    public static string LevelSelected= "LevelSelected";
    public static string FirstFortuneTruck= "FirstFortuneTruck";
    public static string SecondFortuneTruck= "SecondFortuneTruck";

   

}
