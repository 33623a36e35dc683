/*
 * Asks the GameManager object's UIManager to load the GameOver scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GoToGameOverCanvas : MonoBehaviour
{
	private void GoToGameOver()
	{
		GameObject.Find("GameManager").GetComponent<UIManager>().LoadScenes("GameOver");

	}
}
