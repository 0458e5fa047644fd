using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade screen. Purchaser writes the coin total to totalCoinsText after a purchase.
/// </summary>
public class UpgradeScript : MonoBehaviour {
	public static UpgradeScript instance;
	public Text totalCoinsText;

	void Awake () {
		instance = this;
	}
}
