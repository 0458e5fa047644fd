/// <summary>
/// One level's briefing, shown line by line in the level selection's info panel.
/// </summary>
[System.Serializable]
public class Levels {
	public string[] levelInfoText = new string[3];
}
