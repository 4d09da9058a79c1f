/*
 * Drives the main menu scene: Start restores the saved volumes, then opens the panel picked by the
 * static fromLevel, and for a level number also clicks that level's button. ShowMenu hides every
 * panel before enabling one, and the sliders save volumes through Saver before VolumeHandler
 * rescales the audio sources.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class MainMenuManager : MonoBehaviour {
	public GameObject _MainMenu;
	public GameObject _Credits;
	public GameObject _LevelSelect;
	public GameObject _LevelSelect2;
	public GameObject _Options;
	public GameObject _Tutorial;
	public GameObject QuitButton;
	public ScrollRect levelScroll;
	/// <summary>
	/// Read in Start: "regular" and "credits" pick a panel, and any other value must parse as an
	/// integer and match the name of a GameObject in the scene.
	/// </summary>
	public static string fromLevel = "regular";
	AudioSource source;
	public AudioClip play;
	public AudioClip button;
	public Slider musicSlider;
	public Slider SFXSlider;

	void Awake () {
		source = GetComponent<AudioSource> ();
	}
	

	// Use this for initialization
	void Start () {

		musicSlider.value = Saver.GetMusicVolume ();
		SFXSlider.value = Saver.GetSfxVolume ();

		VolumeHandler.ScaleVolume (Camera.main.GetComponent<AudioSource> (), "Music");

		_MainMenu.SetActive (false);
		_Credits.SetActive (false);
		_LevelSelect.SetActive (false);
		_LevelSelect2.SetActive (false);
		_Options.SetActive (false);
		_Tutorial.SetActive (false);

		Debug.Log (fromLevel);
		if (fromLevel == "regular") {
			_MainMenu.SetActive (true);
		} else if (fromLevel == "credits") {
			_Credits.SetActive (true);
		} else if (int.Parse(fromLevel) < 17) {
			_LevelSelect.SetActive(true);

			ScrollToCurrentLevel();
			GameObject.Find (fromLevel).GetComponent<Button> ().onClick.Invoke ();
			fromLevel = "regular";
		} else {
			_LevelSelect.SetActive(true);
			GameObject.Find (fromLevel).GetComponent<Button> ().onClick.Invoke ();
			fromLevel = "regular";
		}

		VolumeHandler.ScaleVolume (source, "SFX");

	}

	/// <summary>
	/// Desktop players show the quit button; the editors, iPhone, WebGL and every other platform
	/// hide it.
	/// </summary>
	private void DisplayQuitWhenAppropriate () {
		switch (Application.platform) {
		// These are desktop platforms, display quit button as they don't auto-suspend
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.LinuxPlayer:
			QuitButton.SetActive (true);
			break;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.WebGLPlayer:
			QuitButton.SetActive (false);
			break;
		default:
			QuitButton.SetActive (false);
			break;
		}
	}

	public void ShowMenu (string name) {
		_MainMenu.SetActive (false);
		_Credits.SetActive (false);
		_LevelSelect.SetActive (false);
		_LevelSelect2.SetActive (false);
		_Options.SetActive (false);
		_Tutorial.SetActive (false);

		// An unrecognised name leaves every panel hidden and plays no click.
		switch (name) {
		case "Main Menu":
			source.PlayOneShot (button);
			_MainMenu.SetActive (true);
			break;
		case "Credits":
			source.PlayOneShot (button);
			_Credits.SetActive (true);
			break;
		case "Level Select":
			source.PlayOneShot (button);
			Debug.Log ("hello");
			_LevelSelect.SetActive (true);
			ScrollToCurrentLevel ();
			break;
		case "Level Select 2":
			source.PlayOneShot (button);
			Debug.Log ("hello");
			_LevelSelect2.SetActive (true);
			break;
		case "Options":
			source.PlayOneShot (button);
			Debug.Log ("hello");
			_Options.SetActive (true);
			break;
		case "Tutorial":
			source.PlayOneShot (button);
			_Tutorial.SetActive (true);
			break;
			
		}
	}

	public void LoadLevel (string levelToLoad) {
		source.PlayOneShot (play);
		// Load the level into the scene
		SceneManager.LoadScene(levelToLoad);
	}

	/// <summary>
	/// Counts the level assets by loading 0001, 0002 and so on until one is missing. With 0001 to
	/// 0010 present and GetNextLevel returning 5, nextLevel is 4, numLevels is 11, and the scroll
	/// position is 1 - 4/11, about 0.64, where 1 is the top.
	/// </summary>
	public void ScrollToCurrentLevel () {
		int nextLevel = Saver.GetNextLevel () - 1;
		// A saved next level below 1 pins the list to the top.
		if (nextLevel < 0) {
			nextLevel = 0;
		}
		int numLevels = 0;
		for (int i = 1; i < 100; i++) {
			LevelScriptableObject status = Resources.Load<LevelScriptableObject> (
				"Level Scriptable Objects/" + i.ToString ("D" + 4));
			if (!status) {
				numLevels = i;
				break;
			}
		}
		levelScroll.verticalNormalizedPosition = 1 - ((float)nextLevel / numLevels);
	}

	public void QuitGame () {
		Application.Quit();
	}

	public void AdjustMusic () {
		Saver.SetMusicVolume ((int)musicSlider.value);
		VolumeHandler.ScaleVolume (Camera.main.GetComponent<AudioSource> (), "Music");
	}

	public void AdjustSFX () {
		Saver.SetSfxVolume ((int)SFXSlider.value);
		// The slider's own source is rescaled before the click plays so the sample uses the new
		// volume; the menu source is then rescaled too.
		VolumeHandler.ScaleVolume (GameObject.Find ("SFX Slider").GetComponent<AudioSource> (), "SFX");
		GameObject.Find ("SFX Slider").GetComponent<AudioSource> ().PlayOneShot (button);
		VolumeHandler.ScaleVolume (source, "SFX");

	}
}
