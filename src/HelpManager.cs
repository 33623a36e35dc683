/*
 * Runs a two-page help screen. Next and Back switch the paired objects in flip so one page shows
 * at a time, and Escape or ToMenu stores the menu scene and triggers the fade before LoadLevel
 * loads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelpManager : MonoBehaviour 
{
	public Animator animator;
	string lvlToLoad;
	public GameObject[] flip = new GameObject[4];
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			ToMenu ();
		}
	}
	public void FadeToLevel()
	{
		animator.SetTrigger ("FadeOut");
	}

	public void ToMenu()
	{
		lvlToLoad = "Menu";
		FadeToLevel ();
	}


	public void LoadLevel()
	{
		SceneManager.LoadScene (lvlToLoad);
	}
	public void Next()
	{
		flip[0].SetActive (false);
		flip [1].SetActive (true);
		flip [2].SetActive (false);
		flip [3].SetActive (true);
	}
	public void Back()
	{
		flip [1].SetActive (false);
		flip[0].SetActive (true);
		flip [3].SetActive (false);
		flip [2].SetActive (true);
	}

} 
