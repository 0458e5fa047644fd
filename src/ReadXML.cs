/*
 * Fetches two cross-promotion XML feeds, reads image and link attributes into mostly static
 * fields, downloads the images, turns them into sprites and moves to the Menu scene. Start runs
 * three coroutines side by side. LoadXMLData and loadDataOfOtherGamesXml each download a feed,
 * start their image coroutines and read the attributes those coroutines need, while SkipCrossAd
 * loads Menu after ten seconds. Update converts each downloaded texture to a sprite once. A
 * download error or no connection hides LoadingPopUp and stops that coroutine, and
 * IsInternetAvailable also loads Menu itself when offline.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using UnityEngine.UI;

public class ReadXML : MonoBehaviour {

	internal static XmlDocument xmlDoc;
	internal static XmlDocument otherGamesXmlDoc; 

	public bool isPortrait;

	[HideInInspector]
	public string crossPromoImage;


	public static string crossPromoLink,rateme_text,rateme_id, promocode;

	public Texture2D img;
	public static Texture2D imgdownloadnow;
	public static Texture2D[] imgDownloadOtherGame = new Texture2D[3];

	public Image crossImageSprite,donwloadNowImageSprite;

	public int game_id;

	public GameObject CrossPopUp, LoadingPopUp;
	public static bool onlyOnce;
	/// <summary>
	/// Set once the timeout has loaded Menu, so a late cross image no longer opens CrossPopUp.
	/// </summary>
	private bool isSkip;

	private Rect myRect ;
	/// <summary>
	/// Each flag makes Update build its sprite only once.
	/// </summary>
	private bool crossImageSet, downloadNowImageSet;


	private string promogameID;

	public string downloadnow_link;
	public static string downloadNow_gotolink;
    public string downloadOtherGameImage1;
    public string downloadOtherGameImage2;
    public string downloadOtherGameImage3;

    public static string downloadOtherGameImage1_Link;
    public static string downloadOtherGameImage2_Link;
    public static string downloadOtherGameImage3_Link;


    void Start(){
		isSkip = false;
		StartCoroutine (LoadXMLData ());
        StartCoroutine(loadDataOfOtherGamesXml());
		StartCoroutine (SkipCrossAd ());
	}


	IEnumerator SkipCrossAd(){

		yield return new WaitForSeconds (10f);
		LoadingPopUp.SetActive (false);
		Application.LoadLevel ("Menu");
	
		isSkip = true;
	}


	IEnumerator loadImg()
	{
		// The one-frame wait matters: LoadXMLData starts this coroutine before calling
		// readDataToVariables in the same frame, so crossPromoImage is filled only by the time the
		// download starts here.
		yield return 0;
		WWW imgLink = new WWW(crossPromoImage);
		yield return imgLink;
		img = imgLink.texture;
		LoadingPopUp.SetActive (false);

		if (!isSkip) {
			CrossPopUp.SetActive (true);
		}
	}

	IEnumerator loadImgDownloadNow()
	{
		yield return 0;
		// downloadnow_link is set by readDataToVariables during the same one-frame wait.
		WWW imgLink = new WWW(downloadnow_link);
		yield return imgLink;
		imgdownloadnow = imgLink.texture;
	}

    IEnumerator loadImgDownloadOtherGames()
    {
        // The same one-frame wait lets readDownloadOtherGamesVariables fill the three image URLs
        // first; the slots fill in order 0, 1, 2.
        yield return 0;
        WWW imgLink1 = new WWW(downloadOtherGameImage1);
        yield return imgLink1;
        imgDownloadOtherGame[0] = imgLink1.texture;

        yield return 0;
        WWW imgLink2 = new WWW(downloadOtherGameImage2);
        yield return imgLink2;
        imgDownloadOtherGame[1] = imgLink2.texture;

        yield return 0;
        WWW imgLink3 = new WWW(downloadOtherGameImage3);
        yield return imgLink3;
        imgDownloadOtherGame[2] = imgLink3.texture;
    }


    public IEnumerator LoadXMLData() {
		yield return new WaitForSeconds(0f);
        if (IsInternetAvailable())
        {
            WWW www = new WWW("http://www.crosspromo.example/feed/promo.xml");
            yield return www;

            // On a download error nothing is parsed or read, and the image coroutines never start.
            if (www.error == null)
            {		
                xmlDoc = new XmlDocument();
                // Without a resolver, external resources the feed references are not fetched while
                // parsing.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(www.text);
                Debug.Log("Loading Successful from server");
            }
            else
            { LoadingPopUp.SetActive(false); yield break; }
            StartCoroutine("loadImg");
            StartCoroutine("loadImgDownloadNow");
        }
        else
        {
            LoadingPopUp.SetActive(false);
            yield break;
        }

        // Runs right after the image coroutines are started, before their first frame wait ends.
        readDataToVariables ();
	}



    public IEnumerator loadDataOfOtherGamesXml() {
        yield return new WaitForSeconds(0f);
        if (IsInternetAvailable())
        {
            WWW downloadOtherItems = new WWW("http://www.crosspromo.example/feed/DownloadOtherGames.xml");
            yield return downloadOtherItems;

            if (downloadOtherItems.error == null)
            {
                otherGamesXmlDoc = new XmlDocument();
                otherGamesXmlDoc.XmlResolver = null;
                otherGamesXmlDoc.LoadXml(downloadOtherItems.text);
                Debug.Log("Loading Successful from server");
            }
            else
            { LoadingPopUp.SetActive(false); yield break; }
            StartCoroutine("loadImgDownloadOtherGames");
        }
        else
        {
            LoadingPopUp.SetActive(false);
            yield break;
        }

        readDownloadOtherGamesVariables();
    }

    void Update()
    {
        if(img && !crossImageSet){
			// The new sprite keeps the old sprite's rect origin but takes the downloaded size, and
			// its pivot is normalized: pivot (100, 50) in a 200 × 100 rect gives (0.5, 0.5).
			myRect = new Rect (crossImageSprite.sprite.rect.x, crossImageSprite.sprite.rect.y, img.width, img.height);
			crossImageSprite.sprite = Sprite.Create(img,myRect , new Vector2(crossImageSprite.sprite.pivot.x / crossImageSprite.sprite.rect.width, crossImageSprite.sprite.pivot.y / crossImageSprite.sprite.rect.height));

			crossImageSet=true;
		}
        if(imgdownloadnow && !downloadNowImageSet){
			if(donwloadNowImageSprite)
				donwloadNowImageSprite.sprite = Sprite.Create(imgdownloadnow, new Rect(donwloadNowImageSprite.sprite.rect), new Vector2(donwloadNowImageSprite.sprite.pivot.x / donwloadNowImageSprite.sprite.rect.width, donwloadNowImageSprite.sprite.pivot.y / donwloadNowImageSprite.sprite.rect.height));

			// Set even when donwloadNowImageSprite is unassigned, so the sprite is not tried
			// again.
			downloadNowImageSet=true;
		}
    }

    void readDataToVariables() {
        // If the root gameid equals game_id, the image and link come from ixlador/promo through
        // crossimagep or crossimagel and crosslinkto; otherwise from this game's own node, such as
        // ixlador/g7 for game_id 7, through imagep or imagel and linkto.
        promogameID = (xmlDoc.SelectNodes("ixlador")[0]).Attributes.GetNamedItem("gameid").Value;
		if (promogameID == game_id.ToString ()) {

			XmlAttributeCollection promoAttributes;

			// isPortrait chooses between the two image attributes; the node read is the same.
			if (isPortrait) {
				promoAttributes = (xmlDoc.SelectNodes ("ixlador/promo") [0]).Attributes;
				crossPromoImage = promoAttributes.GetNamedItem ("crossimagep").Value;
			} else {
				promoAttributes = (xmlDoc.SelectNodes ("ixlador/promo") [0]).Attributes;
				crossPromoImage = promoAttributes.GetNamedItem ("crossimagel").Value;
			}
			crossPromoLink = promoAttributes.GetNamedItem ("crosslinkto").Value;
			promocode = (xmlDoc.SelectNodes ("ixlador") [0]).Attributes.GetNamedItem ("promo").Value;
		} else {
            XmlAttributeCollection promoAttributes;

            if (isPortrait)
            {
                promoAttributes = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes;
				crossPromoImage = promoAttributes.GetNamedItem("imagep").Value;
			}
			else
            {
                promoAttributes = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes;
                crossPromoImage = promoAttributes.GetNamedItem("imagel").Value;
			}

            crossPromoLink = promoAttributes.GetNamedItem("linkto").Value;
            promocode = (xmlDoc.SelectNodes("ixlador")[0]).Attributes.GetNamedItem("promo").Value;
        }

		Debug.Log ("Crosspromo link: "+ crossPromoImage);

        // These four values come from this game's own node whichever branch ran; a missing node or
        // attribute makes the indexing or .Value throw, ending the coroutine.
        rateme_text = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes.GetNamedItem("ratetext").Value;
        rateme_id = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes.GetNamedItem("unlockmode").Value;
        downloadnow_link = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes.GetNamedItem("downloadnow").Value;
        downloadNow_gotolink = (xmlDoc.SelectNodes("ixlador/g" + game_id.ToString())[0]).Attributes.GetNamedItem("downloadnow_goto").Value;
        

    }

    void readDownloadOtherGamesVariables() {
        // Each of g1 to g3 must exist with downloadnow and downloadnow_goto attributes; the
        // downloadnow values are the URLs loadImgDownloadOtherGames waits a frame for.
        downloadOtherGameImage1 = (otherGamesXmlDoc.SelectNodes("ixlador/g1")[0]).Attributes.GetNamedItem("downloadnow").Value;
        downloadOtherGameImage1_Link = (otherGamesXmlDoc.SelectNodes("ixlador/g1")[0]).Attributes.GetNamedItem("downloadnow_goto").Value;

        downloadOtherGameImage2 = (otherGamesXmlDoc.SelectNodes("ixlador/g2")[0]).Attributes.GetNamedItem("downloadnow").Value;
        downloadOtherGameImage2_Link = (otherGamesXmlDoc.SelectNodes("ixlador/g2")[0]).Attributes.GetNamedItem("downloadnow_goto").Value;

        downloadOtherGameImage3 = (otherGamesXmlDoc.SelectNodes("ixlador/g3")[0]).Attributes.GetNamedItem("downloadnow").Value;
        downloadOtherGameImage3_Link = (otherGamesXmlDoc.SelectNodes("ixlador/g3")[0]).Attributes.GetNamedItem("downloadnow_goto").Value;
    }

    public bool IsInternetAvailable()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        else
        {
            // Besides answering, loads Menu whenever neither carrier data nor local network is
            // reachable.
            Application.LoadLevel("Menu");
            return false;

        }

    }



}
