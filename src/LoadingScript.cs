using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {

	public GameObject fillBar;
	public GameObject truck;
	public Text loadingPercentage;
	private int temp;
	private int temp1;
	private float tempTruckPos;
	bool onlyOnce = false;

	void Start () {
		// The truck (3s) and the bar (4s) run on separate tweens. The scene change follows the
		// truck, so the bar may not reach 100%.
		iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",1,"time",3,"onupdatetarget",gameObject,"onupdate","truckRunning","easetype",iTween.EaseType.easeOutQuad));
		iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",1,"time",4,"onupdatetarget",gameObject,"onupdate","loaderFilling","easetype",iTween.EaseType.easeOutQuad));
		tempTruckPos=truck.transform.localPosition.x;

	}
		
	private void loaderFilling(float newValue)
	{
		fillBar.GetComponent<Image> ().fillAmount=newValue;
		temp=(int)(newValue*100);
		loadingPercentage.text = "" + temp.ToString () + "%";
	}
	private void truckRunning(float newValue)
	{
		temp1=(int)(newValue*100);
		// Each percent moves the truck 3.7 units; at 50% it sits 185 right of its start.
		truck.transform.localPosition = new Vector3 (tempTruckPos + temp1 * 3.7f, truck.transform.localPosition.y, truck.transform.localPosition.z);
		// Updates keep arriving after 90%, so the flag stops repeated scene loads.
		if (temp1>90 && !onlyOnce) {
			GameManager.instance.StartCoroutine (GameManager.instance.changeScene ("Game"));
			onlyOnce = true;
		}
	}
}
