/*
 * On contact with an object named front wheel, tweens Fallobj to Value on the chosen axis and Gear
 * to y -90 over timetofinish seconds.
 */
using UnityEngine;

public class Falloncollision : MonoBehaviour {
	public GameObject Fallobj ,Gear;

	public string Axis;
	public float Value;
	public float timetofinish = 2f;
	void Start () {
	
	
		

	}
	void OnCollisionEnter (Collision col){
		if (col.gameObject.name == "front wheel"){
			iTween.RotateTo (Fallobj,iTween.Hash(Axis,Value,"time",timetofinish,"easetype","easeoutbounce"));
			iTween.RotateTo (Gear,iTween.Hash("y",-90,"time",timetofinish,"easetype","easeoutexpo"));
		}
	}
}
