/*
 * Central UI singleton that registers every UI_Popup and UI_Menu found beneath it, keyed by their
 * Type, and shows at most one menu and one popup at a time. Awake builds both registries and hides
 * every entry, then Start calls OnRegister on each and opens StartingMenu if it is registered.
 * Showing a popup dims the menu canvas and makes it non-interactable, and Update fades the shared
 * popup background in or out each frame according to backgroundShouldBeShown. It also plays named
 * sound clips and runs the loading screen as a coroutine that the caller starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class UI : MonoBehaviour
{
    /// <summary>
    /// A name-to-clip pair edited in the inspector; PlayAudio looks clips up by ClipName.
    /// </summary>
    [System.Serializable]
    public class AudioClipPoolItem
    {
        public string                   ClipName;
        public AudioClip                Clip;
    }

	public static UI					Instance { get; private set; }
	[HideInInspector]
	public UI_Popup						ActivePopup;
    [HideInInspector]
    public UI_Menu                      ActiveMenu;
	public CanvasGroup					menusCanvas;
	public UI_Menu.MenuType				StartingMenu;
	public GameObject					PopupBackground;
	public GameObject					MenuBackground;
	public Text							loadingText;
	public Slider						loadingSlider;

	public event System.Action<UI_Popup>	PopupClosed;
	public event System.Action				PopupShown;

	private List<UI_Popup.PopupType>		PopupList = new List<UI_Popup.PopupType>();
    public Dictionary<UI_Popup.PopupType, UI_Popup>		    RegisteredPopups = new Dictionary<UI_Popup.PopupType, UI_Popup>();
    public Dictionary<UI_Menu.MenuType, UI_Menu>            RegisteredMenus = new Dictionary<UI_Menu.MenuType, UI_Menu>();

    private bool                        backgroundShouldBeShown;

    public AudioSource                  Audio;
    public AudioClip                    ToggleClip;

    public List<AudioClipPoolItem>      AudioClips = new List<AudioClipPoolItem>();

    public void PlayAudio(string clipName)
    {
        // Linear search where the first matching name wins, so a later entry with a duplicate name
        // is never played.
        foreach (var clip in AudioClips)
        {
            if (clip.ClipName == clipName)
            {
                Audio.PlayOneShot(clip.Clip);
                return;
            }
        }

        Debug.LogError("Unable to find audio clip to play: " + clipName);
    }

    public void PlayToggle(bool isOn)
    {
        if (isOn)
            Audio.PlayOneShot(ToggleClip);
    }

	void Awake()
	{
		// A second UI object destroys itself, so the first instance keeps its registries and
		// Instance stays unchanged.
		if (Instance != null)
		{
            Destroy(this.gameObject);
			return;
		}

        Audio = GetComponent<AudioSource>();

		Instance = this;

		UI_Popup[] popups = GetComponentsInChildren<UI_Popup>(true);
		foreach (var popup in popups)
		{
			// Dictionary.Add throws on a duplicate key, so each PopupType may appear only once
			// under this object; inactive children are included because of the true argument.
			RegisteredPopups.Add(popup.Type, popup);
			popup.gameObject.SetActive(false);
		}

        UI_Menu[] menus = GetComponentsInChildren<UI_Menu>(true);
        foreach (var menu in menus)
        {
            RegisteredMenus.Add(menu.Type, menu);
            menu.gameObject.SetActive(false);
        }
	}

    void Start()
    {
        foreach (var popup in RegisteredPopups.Values)
        {
            popup.OnRegister();
        }

        foreach (var menu in RegisteredMenus.Values)
        {
            menu.OnRegister();
        }

        // Guarded so that an unregistered StartingMenu simply skips opening instead of reaching
        // ShowMenu's error log.
        if (RegisteredMenus.ContainsKey(StartingMenu))
            ShowMenu(StartingMenu);
    }

	void OnDestroy()
	{
		// Only the registered instance clears Instance, so a duplicate destroyed in Awake leaves
		// it intact.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void OnBackgroundTouch(BaseEventData data)
	{
		// Callback for touches on the background; popups whose DismissOnScreenPress is false
		// ignore the touch.
		if (Instance.ActivePopup != null && Instance.ActivePopup.DismissOnScreenPress)
		{
			ActivePopup.NotifyClosing();
			Instance.ClosePopup();
		}
	}

	public void ClosePopup()
	{
		if (PopupBackground != null)
		{
			// The background is not hidden here; Update fades it out because of this flag.
			backgroundShouldBeShown = false;
		}

		menusCanvas.interactable = true;

		if (ActivePopup != null)
		{
			ActivePopup.NotifyClosing();

			// The reference is kept so that PopupClosed subscribers still receive the popup after
			// ActivePopup has been cleared.
			UI_Popup oldPopup = ActivePopup;

			ActivePopup.gameObject.SetActive(false);
			ActivePopup = null;

			if(PopupClosed != null)
				PopupClosed(oldPopup);
		}
	}

    public void CloseMenu()
    {
        if(ActiveMenu != null)
        {
            ActiveMenu.ClosingBegin();
            ActiveMenu.gameObject.SetActive(false);
            ActiveMenu = null;
        }
    }

    public void ShowMenu(UI_Menu.MenuType type)
    {
        // Asking for the menu already shown does nothing, so ClosingBegin is not called on it.
        if (ActiveMenu != null && ActiveMenu.Type == type)
            return;

        CloseMenu();

        if(RegisteredMenus.ContainsKey(type))
        {
            RegisteredMenus[type].gameObject.SetActive(true);
            this.ActiveMenu = RegisteredMenus[type];
        }
        else
        {
            Debug.LogError("Trying to show menu: " + type.ToString() + ", but not in scene");
        }
    }

    public T GetMenu<T>(UI_Menu.MenuType type)
    {
        UI_Menu menu = null;
        RegisteredMenus.TryGetValue(type, out menu);

        return menu.GetComponent<T>();
    }

    public T GetPopup<T>(UI_Popup.PopupType type)
    {
        UI_Popup popup = null;
        RegisteredPopups.TryGetValue(type, out popup);

        return popup.GetComponent<T>();
    }

    public UI_Popup ShowPopup(UI_Popup.PopupType type)
    {
        // Asking for the popup already shown returns it unchanged, without subscribing to Closing
        // again or raising PopupShown.
        if (ActivePopup != null && ActivePopup.Type == type)
            return ActivePopup;

        ClosePopup();

        if (RegisteredPopups.ContainsKey(type))
        {
            menusCanvas.interactable = false;

            RegisteredPopups[type].gameObject.SetActive(true);
            // UI_Closing removes this subscription when the popup raises Closing, and it restores
            // the menu canvas alpha at that point.
            RegisteredPopups[type].Closing += UI_Closing;

            ActivePopup = RegisteredPopups[type];

            // Menus are dimmed to quarter opacity; alpha returns to 1 only in UI_Closing, not in
            // ClosePopup.
            menusCanvas.alpha = 0.25f;

            backgroundShouldBeShown = RegisteredPopups[type].ShowBackground;

            if(PopupShown != null)
                PopupShown();

            return ActivePopup;
        }
        else
        {
            Debug.LogError("Trying to show popup: " + type.ToString() + ", but not in scene");
        }

        return null;
    }

    void UI_Closing(UI_Popup popup)
    {
        popup.Closing -= UI_Closing;
        menusCanvas.alpha = 1f;
    }

	void Update()
	{
		// Fades in at 5 alpha per second, so a background starting at alpha 0 reaches its 0.85 cap
		// after about 0.17 s.
		if(backgroundShouldBeShown)
		{
            PopupBackground.SetActive(true);
			var color = PopupBackground.GetComponent<Image>().color;
			if(color.a < 0.85f)
			{
				PopupBackground.GetComponent<Image>().color = new Color(color.r, color.g, color.b, Mathf.Clamp(color.a + 5 * Time.deltaTime, 0f, 0.85f));
			}
		}
		else
		{
			var color = PopupBackground.GetComponent<Image>().color;
			// On fade-out the object is deactivated once alpha is at or below 0.1; from 0.85 at 5
			// per second this takes about 0.15 s.
			if(color.a > 0.1f)
			{
				PopupBackground.GetComponent<Image>().color = new Color(color.r, color.g, color.b, Mathf.Clamp01(color.a - 5 * Time.deltaTime));
			}
			else
				PopupBackground.SetActive(false);
		}

	}

	/// <summary>
	/// Coroutine that the caller must run with StartCoroutine. It fades MenuBackground in over
	/// roughly one second, then loads the scene asynchronously while mirroring op.progress on the
	/// slider.
	/// </summary>
	public IEnumerator LoadLevel(string levelName)
    {
        if (MenuBackground != null)
        {
            MenuBackground.SetActive(true);
            loadingText.text = string.Empty;

            var grp = MenuBackground.GetComponent<CanvasGroup>();
            grp.alpha = 0f;

            loadingSlider.gameObject.SetActive(false);
            loadingSlider.value = 0;

            // Alpha rises by deltaTime each frame, so the fade takes about one second at any frame
            // rate.
            while(grp.alpha < 1f)
            {
                grp.alpha += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            grp.alpha = 1f;
        }

        loadingSlider.gameObject.SetActive(true);
        loadingText.text = "Loading";

        // One frame passes so the Loading text and slider are drawn before the load begins.
        yield return new WaitForEndOfFrame();

        float timeNow = 0;

        var op = SceneManager.LoadSceneAsync(levelName);

		
		while (!op.isDone) 
		{
			yield return new WaitForEndOfFrame ();
            loadingSlider.value = op.progress;

			// timeNow accumulates elapsed time, and each full second appends a dot and subtracts
			// one while keeping the remainder. "Loading" has 7 characters, so the fourth dot makes
			// the length 11, which exceeds 10 and resets the text.
			if ((timeNow += Time.deltaTime) > 1f) 
			{
				timeNow--;
				loadingText.text += ".";
				if (loadingText.text.Length > 10)
					loadingText.text = "Loading";
			}

		}
    }
}
