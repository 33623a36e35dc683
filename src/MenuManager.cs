/*
 * Drives the main menu. Each scene button stores a scene name and starts the FadeOut animation,
 * LoadLevel loads the stored name, the Google Play buttons open its screens, and Escape quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour 
{
	public Animator animator;
	string lvlToLoad;

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void FadeToLevel()
	{
		animator.SetTrigger ("FadeOut");
	}

	public void PreGame()
	{
		lvlToLoad = "PreGame";
		FadeToLevel ();
	}
	public void Options()
	{
		lvlToLoad = "Options";
		FadeToLevel ();
	}
	public void Help()
	{
		lvlToLoad = "Help";
		FadeToLevel ();
	}
	public void ShowAchievements()
	{
		GooglePlayManager.Instance.ShowAchievementUI ();
	}
	public void ShowLeaderboards()
	{
		GooglePlayManager.Instance.ShowLeaderboardUI ();
	}

	public void LoadLevel()
	{
		SceneManager.LoadScene (lvlToLoad);
	}


}
