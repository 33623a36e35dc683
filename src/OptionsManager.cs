/*
 * Settings screen that keeps swipe resistance, swipe type, hard mode and the two volumes in
 * PlayerPrefs. Awake copies the stored values into the sliders and labels and wires the buttons,
 * and Start highlights the stored choices. The Refresh and setter methods write back when a
 * control changes. btn is used as two pairs: 0 and 1 for swipe type, and 2 and 3 for hard mode.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsManager : MonoBehaviour 
{
	public Animator animator;
	string lvlToLoad;


	public Text SwipeResistanceText;
	public Slider ResSlider;
	public Slider MusicSlider;
	public Slider SoundSlider;
	public Text MusicText;
	public Text SoundText;
	public bool playSound;
	public GameObject[] btn; //[0]: PS, [1]: PSR
	public GameObject alphaBlack;

	public Text desc;

	void Awake()
	{
		SwipeResistanceText.text = PlayerPrefs.GetInt("SwipeResistance", 60).ToString();
		// The slider works in steps of 20 of stored resistance, so the default 60 gives slider
		// value 3, and integer division drops any remainder.
		ResSlider.value = (PlayerPrefs.GetInt("SwipeResistance", 60)/20);
		btn [0].GetComponent<Button>().onClick.AddListener(() => {SetSwipeType("PS");});
		btn [1].GetComponent<Button>().onClick.AddListener(() => {SetSwipeType("PSR");});
		btn [2].GetComponent<Button>().onClick.AddListener(() => {Hardmode("Off");});
		btn [3].GetComponent<Button>().onClick.AddListener(() => {Hardmode("On");});

		// Both volumes default to 2 when nothing is stored.
		MusicSlider.value = PlayerPrefs.GetInt ("MusicVolume", 2);
		SoundSlider.value = PlayerPrefs.GetInt ("SoundVolume", 2);
		MusicText.text = PlayerPrefs.GetInt ("MusicVolume", 2).ToString();
		SoundText.text = PlayerPrefs.GetInt ("SoundVolume", 2).ToString();

	}

	void Start()
	{
		switch (PlayerPrefs.GetString("SwipeType", "PS"))
		{
		case "PS":
			btn[0].GetComponent<Image>().color = new Color(210f, 210f, 0f);
			break;
		case "PSR":
			btn[1].GetComponent<Image>().color = new Color(210f, 210f, 0f);
				break;
		}
		switch (PlayerPrefs.GetString("Hardmode", "Off"))
		{
		case "Off":
			btn[2].GetComponent<Image>().color = new Color(210f, 210f, 0f);
			break;
		case "On":
			btn[3].GetComponent<Image>().color = new Color(210f, 210f, 0f);
			break;
		}

	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			ToMenu ();
		}
	}

	public void RefreshSwipeResistance()
	{
		// This is the inverse of the Awake mapping: slider 4 stores resistance 80, and rounding
		// keeps the stored value an int.
		PlayerPrefs.SetInt("SwipeResistance", Mathf.RoundToInt(ResSlider.value * 20));
		SwipeResistanceText.text = Mathf.RoundToInt(ResSlider.value *20).ToString();
	}
	public void RefreshMusic()
	{
		PlayerPrefs.SetInt("MusicVolume", Mathf.RoundToInt(MusicSlider.value));
		MusicText.text = Mathf.RoundToInt(MusicSlider.value).ToString();
		// The slider value is divided by 10 for the audio source, so slider 2 gives volume 0.2.
		AudioManager.Instance.musicSource.volume = MusicSlider.value/10;
	}
	public void RefreshSound()
	{
		PlayerPrefs.SetInt("SoundVolume", Mathf.RoundToInt(SoundSlider.value));
		SoundText.text = Mathf.RoundToInt (SoundSlider.value).ToString ();
		AudioManager.Instance.soundSource.volume = SoundSlider.value/10;
		// While playSound is still false the call is silent, and every call after that plays the
		// sample sound.
		if (playSound)
		{
			AudioManager.Instance.PlayOnce("playerHurt");
		}
		playSound = true;
	}

	public void SetSwipeType(string t)
	{
		// Each branch stores the choice and turns the other button white, so only one of the pair
		// stays highlighted. Strings other than PS and PSR change nothing.
		if (t == "PS")
		{
			PlayerPrefs.SetString ("SwipeType", t);
			btn [1].GetComponent<Image> ().color = Color.white;
			btn[0].GetComponent<Image>().color = new Color(210f, 210f, 0f);
		}
		if (t == "PSR")
		{
			PlayerPrefs.SetString ("SwipeType", t);
			btn[0].GetComponent<Image>().color = Color.white;
			btn[1].GetComponent<Image>().color = new Color(210f, 210f, 0f);
		}
	}
	public void Hardmode(string h)
	{
		// Hard mode uses the same pairing with btn 2 and 3, and other strings are ignored.
		if (h == "Off")
		{
			PlayerPrefs.SetString ("Hardmode", h);
			btn [3].GetComponent<Image> ().color = Color.white;
			btn[2].GetComponent<Image>().color = new Color(210f, 210f, 0f);
		}
		if (h == "On")
		{
			PlayerPrefs.SetString ("Hardmode", h);
			btn[2].GetComponent<Image>().color = Color.white;
			btn[3].GetComponent<Image>().color = new Color(210f, 210f, 0f);
		}
	}
	public void Help(int h)
	{
		// An h outside 0 to 2 keeps the previous description but still shows the overlay.
		switch (h)
		{
		case 0:
			desc.text = "The more 'swipe resistance' you select the more you will have to swipe to count it as a valid swipe.";
			break;
		case 1:
			desc.text = "'Press Swipe' uses swipe resistance to calculate if swipe has happend, on the other hand 'Press Swipe Release' only counts a swipe when you release touch.";
			break;
		case 2:
			desc.text = "Turning hardmode on will make any new games harder [Gold from loot is reduced by 25%, but your final score will be doubled!]";
			break;
		}
		alphaBlack.SetActive (true);
	}
	public void CloseHelp()
	{
		alphaBlack.SetActive (false);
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


}
