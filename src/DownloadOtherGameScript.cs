/*
 * Hides the promotional images for other games the player has already opened, shows textures
 * loaded by ReadXML on the images still visible, and handles clicks on them. Start reads three
 * PlayerPrefs flags and deactivates the matching images. OnEnable swaps in new sprites, and Unity
 * runs it before Start on first activation, so on that first enable even slots that Start then
 * hides get a sprite. onBtnClick opens the slot's link, scores it, stores the flag so the slot
 * stays hidden on later runs, and closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadOtherGameScript : MonoBehaviour
{

    /// <summary>
    /// The three slots are indexed 0 to 2 and pair with status keys and link fields numbered 1 to
    /// 3; the loop and the switch assume exactly three entries.
    /// </summary>
    public Image[] showDownloadOtherGamesImage = new Image[3];

    // Use this for initialization
    void Start ()
    {
	    // GetInt returns 0 for a missing key, so on a fresh install all three images stay visible.
	    if(PlayerPrefs.GetInt("downloadOtherGameStatus1") == 1)
        {
            showDownloadOtherGamesImage[0].gameObject.SetActive(false);
        }
        if (PlayerPrefs.GetInt("downloadOtherGameStatus2") == 1)
        {
            showDownloadOtherGamesImage[1].gameObject.SetActive(false);
        }
        if (PlayerPrefs.GetInt("downloadOtherGameStatus3") == 1)
        {
            showDownloadOtherGamesImage[2].gameObject.SetActive(false);

        }
    }

    void OnEnable()
    {
        // Only images still shown get a new sprite; hidden slots keep whatever sprite they had.
        for (int i = 0; i < 3; i++)
        {
            if (showDownloadOtherGamesImage[i].gameObject.activeInHierarchy==true )
            {
                // Needs a texture at index i. The old sprite's rect and pivot are reused, so the
                // texture must cover that rect; the pivot, in pixels, is passed as a fraction of it.
                showDownloadOtherGamesImage[i].sprite = Sprite.Create(ReadXML.imgDownloadOtherGame[i], new Rect(showDownloadOtherGamesImage[i].sprite.rect) , new Vector2(showDownloadOtherGamesImage[i].sprite.pivot.x / showDownloadOtherGamesImage[i].sprite.rect.width, showDownloadOtherGamesImage[i].sprite.pivot.y / showDownloadOtherGamesImage[i].sprite.rect.height)) ;
            }
           
        }

    }


    /// <summary>
    /// btnNo comes from the UI buttons; any value outside 0 to 2 does nothing, and an empty link
    /// skips the whole step, so no score is given and the flag stays unset.
    /// </summary>
    public void onBtnClick(int btnNo)
    {
        switch (btnNo)
        {
            case 0:
                if (ReadXML.downloadOtherGameImage1_Link != System.String.Empty)
                {
                    Application.OpenURL(ReadXML.downloadOtherGameImage1_Link);
                    levelCompleteScript.instance.calculateScore(3);
                    showDownloadOtherGamesImage[0].gameObject.SetActive(false);
                    // This persisted flag is what Start reads to hide the slot on the next launch.
                    PlayerPrefs.SetInt("downloadOtherGameStatus1", 1);
                    // Deactivating this object closes the whole panel; OnEnable runs again when it
                    // is reopened.
                    this.gameObject.SetActive(false);
                }
                break;

            case 1:
                if (ReadXML.downloadOtherGameImage2_Link != System.String.Empty)
                {
                    Application.OpenURL(ReadXML.downloadOtherGameImage2_Link);
                    levelCompleteScript.instance.calculateScore(3);
                    showDownloadOtherGamesImage[1].gameObject.SetActive(false);
                    PlayerPrefs.SetInt("downloadOtherGameStatus2", 1);
                    this.gameObject.SetActive(false);
                }
                break;

            case 2:
                if (ReadXML.downloadOtherGameImage3_Link != System.String.Empty)
                {
                    Application.OpenURL(ReadXML.downloadOtherGameImage3_Link);
                    levelCompleteScript.instance.calculateScore(3);
                    showDownloadOtherGamesImage[2].gameObject.SetActive(false);
                    PlayerPrefs.SetInt("downloadOtherGameStatus3", 1);
                    this.gameObject.SetActive(false);
                }
                break;
        }

    }
}
