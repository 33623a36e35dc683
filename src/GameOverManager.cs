/*
 * Builds the end-of-run screen from the static Info results and sends the player back to the menu.
 * Awake fills the result image and text once. ToMenu stores the target scene and starts the fade
 * animation, and LoadLevel then loads that stored scene and switches the music.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverManager : MonoBehaviour 
{
	public Animator animator;
	string lvlToLoad;
	public Image gameResultImage;
	public Sprite wonImage;
	public Sprite lostImage;
	public Text gameOvertext;
	int totalScore;

	void Awake()
	{
		// The score is a weighted sum of the five Info.score entries. For example, gold 10, HP 5,
		// karma 2 and zero max stats give 10 + 15 + 10 = 35, which hard mode doubles to 70.
		totalScore = 0;
		gameOvertext.text = string.Empty;
		if (Info.gameResult == 1)
		{
			gameResultImage.sprite = wonImage;
			gameOvertext.text += "Gold: " + Info.score[0] + " x 1\n"; totalScore += (Info.score[0]*1);
			gameOvertext.text += "HP: " + Info.score[1] + " x 3\n"; totalScore += (Info.score[1]*3);
			gameOvertext.text += "MaxHP: " + Info.score[2] + " x 2\n"; totalScore += (Info.score[2]*2);
			gameOvertext.text += "MaxEN: " + Info.score[3] + " x 2\n"; totalScore += (Info.score[3]*2);
			gameOvertext.text += "Karma: " + Info.score[4] + " x 5\n"; totalScore += (Info.score[4]*5);
			if (Info.hardmode)
			{
				gameOvertext.text += "Hard: Score x 2\n"; totalScore *= 2;
			}
			gameOvertext.text += "Final score: " + totalScore;
			// Only Hero values 0 to 2 submit the score, and any other value skips the leaderboard.
			switch (Info.Hero)
			{
			case 0:
				GooglePlayManager.Instance.AddScoreToLeaderboard("LEADERBOARD_GOURMET_ID", totalScore);
				break;
			case 1:
				GooglePlayManager.Instance.AddScoreToLeaderboard("LEADERBOARD_ENCHANTED_ID", totalScore);
				break;
			case 2:
				GooglePlayManager.Instance.AddScoreToLeaderboard("LEADERBOARD_APPRENTICE_ID", totalScore);
				break;
			}
		}
		else
		{
			gameResultImage.sprite = lostImage;
			gameOvertext.text = Info.deathCause;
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
		AudioManager.Instance.ChangeMusic("menu");
	}


}
