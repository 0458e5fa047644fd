/*
 * Shows a loading screen: one tween moves a truck across over 3 seconds while another fills a bar
 * and percentage label over 4 seconds, and the Game scene load starts once the truck passes 90
 * percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {

	public GameObject fillBar;
	public GameObject truck;
	public Text loadingPercentage;
	private int loadedPercent;
	private int truckPercent;
	private float truckStartX;
	bool onlyOnce = false;

	void Start () {
		iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",1,"time",3,"onupdatetarget",gameObject,"onupdate","truckRunning","easetype",iTween.EaseType.easeOutQuad));
		iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",1,"time",4,"onupdatetarget",gameObject,"onupdate","loaderFilling","easetype",iTween.EaseType.easeOutQuad));
		truckStartX=truck.transform.localPosition.x;

	}
		
	private void loaderFilling(float newValue)
	{
		fillBar.GetComponent<Image> ().fillAmount=newValue;
		loadedPercent=(int)(newValue*100);
		loadingPercentage.text = loadedPercent + "%";
	}
	private void truckRunning(float newValue)
	{
		truckPercent=(int)(newValue*100);
		// x is the start position plus 3.7 units per percent, so at 100 the truck has moved 370
		// units.
		truck.transform.localPosition = new Vector3 (truckStartX + truckPercent * 3.7f, truck.transform.localPosition.y, truck.transform.localPosition.z);
		// Updates come every frame; onlyOnce keeps the scene change from starting twice.
		if (truckPercent>90 && !onlyOnce) {
			GameManager.instance.StartCoroutine (GameManager.instance.changeScene ("Game"));
			onlyOnce = true;
		}
	}
}
