/*
 * Pops the pause menu and its three buttons in with staggered elastic scale tweens when enabled,
 * and stops time once the last one finishes. Resume restarts time, shrinks them, then hides this
 * object and shows MenuManager's two game screens again. Retry and Exit set timeScale back to 1
 * before loading a scene, because a scene load does not reset timeScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pause : MonoBehaviour {

	public GameObject PauseMenu, homeBtn, retryBtn, resumeBtn;

	void OnEnable () {
		iTween.ScaleTo (PauseMenu, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "delay", 0.3, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (homeBtn, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "delay", 0.6, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (retryBtn, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "delay", 0.8, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		// Time stops only through this callback, after the last button, delayed 1 s, has finished
		// growing.
		iTween.ScaleTo (resumeBtn, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "delay", 1, "speed", 3, "easetype", iTween.EaseType.easeOutElastic,"oncomplete","pauseGame","oncompletetarget",gameObject));
	}
	
	void pauseGame(){
		Time.timeScale = 0;
	}

	public void Resume () {
		Time.timeScale = 1;
		iTween.ScaleTo (PauseMenu, iTween.Hash ("scale", new Vector3 (0f, 0f, 0f), "delay", 0.1, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (homeBtn, iTween.Hash ("scale", new Vector3 (0f, 0f, 0f), "delay", 0.1, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (retryBtn, iTween.Hash ("scale", new Vector3 (0f, 0f, 0f), "delay", 0.1, "speed", 3, "easetype", iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (resumeBtn, iTween.Hash ("scale", new Vector3 (0f, 0f, 0f), "delay", 0.1, "speed", 3, "easetype", iTween.EaseType.easeOutElastic,"oncomplete","resumeGame","oncompletetarget",gameObject));
	}
	void resumeGame(){
		// Runs when the resume button's shrink tween completes.
		gameObject.SetActive (false);
		MenuManager.Instance._GameScreen1.SetActive (true);
		MenuManager.Instance._GameScreen2.SetActive (true);
	}
	public void Retry () {
		Time.timeScale = 1;
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
	}

	public void Exit () {
		Time.timeScale = 1;
		SceneManager.LoadScene ("Menu");
	}

	 	
	 
	 
}
