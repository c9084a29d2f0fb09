/*
 * Drives the in-game HUD: every frame it mirrors food and energy on coloured sliders, and it also
 * flashes the bonus offer, reports push-to-talk voice state, and shows or hides buttons and panels
 * for walking, driving or aiming through a scope. UpdateStateDisplay is the central step, and most
 * button handlers act through GameManager or UI and then call it again with the current state so
 * the layout reflects weapon, vehicle or camera changes. Only one instance is kept in I; a second
 * one logs an error and destroys its own GameObject. It subscribes to voice client state changes
 * in Start and unsubscribes in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_PlayerHUD : UI_Menu
{
    public enum PlayerState
    {
        Walking,
        AimingDownScope,
        Driving
    }
    /// <summary>
    /// Changed only by UpdateStateDisplay; until then it holds Walking, the enum's default value.
    /// </summary>
    public PlayerState currentPlayerState { get; private set; }
    /// <summary>
    /// Derived from GameManager's holdItemGroup in UpdateStateDisplay and used to choose the scope
    /// button, reticle and ammo display.
    /// </summary>
    public enum PlayerWeapon
    {
        None,
        Melee,
        Gun,
        ScopedGun,
    }
    public static UI_PlayerHUD I { get; private set; }

    /// <summary>
    /// Fill colours that Update applies to the food and energy bars.
    /// </summary>
    public Color green;
    public Color red;
    public Color amber;
    public GameObject offer;
    public Slider offerSlider;
    public UI_DPad lookPad;
    public UI_DPad movePad;
    public GameObject hudReticle;
    public GameObject ScopeView;
    public GameObject PlayerStateContainer;
    public GameObject Minimap;
    public Button BtnJump;
    public Button BtnPause;
    public Button BtnVehicle;
    public Button BtnScope;
    public Button BtnHeadLights;
    public Button BtnCam;
    public Button BtnShop;
    public Button BtnCraft;
    public Button BtnInventory;
    public Button BtnTalk;
    public GameObject notEnoughEnergy;
    public GameObject ammoContainer;
    public GameObject fuelContainer;
    public GameObject chatContainer;
    public Image runImage;
    public Image walkImage;
    public Text voiceStateText;
    public Text ammoText;
    public Text gasText;
    public Text starvingText;
    public Text dieText;
    public Slider foodSlider;
    public Slider energySlider;
    /// <summary>
    /// The state held before the latest real change; OnButtonScopeClick goes back to it when
    /// leaving the scope.
    /// </summary>
    private PlayerState previousPlayerState;
    /// <summary>
    /// Camera mode saved on entering the scope so that leaving it can switch back.
    /// </summary>
    private string previousCamera;

    void Awake()
    {
        // A duplicate destroys itself and returns before touching I, so the first HUD stays
        // registered.
        if(I != null)
        {
            Debug.LogError("Error: UI_PlayerHUD singleton instance already exists.");
            Destroy(gameObject);
            return;
        }

        I = this;
    }
    void Start()
    {
        notEnoughEnergy.gameObject.SetActive(false);
        UpdateStateDisplay(PlayerState.Walking);
        
        PhotonVoiceNetwork.Client.OnStateChangeAction += OnPhotonVoiceStateChange;
    }
    void OnDestroy()
    {
        PhotonVoiceNetwork.Client.OnStateChangeAction -= OnPhotonVoiceStateChange;
        // Only the registered instance clears I, so a destroyed duplicate cannot null out the live
        // HUD.
        if(I == this) I = null;
    }
    /// <summary>
    /// Shows the raw client state name, except for Joined, which shows Talk and resets the local
    /// recorder to idle so nothing is sent until the talk button is held.
    /// </summary>
    private void OnPhotonVoiceStateChange(ClientState state)
    {
        voiceStateText.text = state.ToString();
        if(state == ClientState.Joined)
        {
            voiceStateText.text = "Talk";

            if (GameManager.instance.player != null && GameManager.instance.player.GetComponent<PhotonVoiceRecorder>() != null)
            {
                GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Detect = false;
                GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Transmit = false;
            }
        }
    }
    /// <summary>
    /// Shows the speaker's nickname only while that player transmits and the local recorder does
    /// not; otherwise, or when no listed player has that ID, it falls back to the current voice
    /// state text.
    /// </summary>
    public void OnPlayerTransmit(int playerId, bool transmitting)
    {
        if (transmitting && !GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Transmit)
        {
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                if (p.ID == playerId)
                {
                    voiceStateText.text = p.NickName;
                    return;
                }
            }
        }
        this.OnPhotonVoiceStateChange(PhotonVoiceNetwork.ClientState);
    }

    /// <summary>
    /// Each enable hides the offer, restarts the flash loop, requests a banner unless ppnoads is 1,
    /// and reapplies both the layout and the voice text.
    /// </summary>
    void OnEnable()
    {
        offer.SetActive(false);
        StartCoroutine("FlashOffer");
        
        if(aa.instance.ppnoads != 1)
        {
            AdManager.instance.showBannerAd();
        }

        // Update in case someone left the game and we were left in "Voice Enabled Talk" state.
        UpdateStateDisplay(currentPlayerState);
        OnPhotonVoiceStateChange(PhotonVoiceNetwork.ClientState);
    }

    /// <summary>
    /// Repeats a three-second cycle: two seconds as it is, then hidden for one second, then shown
    /// only if zBonusAvailable. The slider gets the fraction of offer time left, so 300 of 1200
    /// gives 0.25; both values are cast to float so the division keeps its fraction.
    /// </summary>
    IEnumerator FlashOffer()
    {
        while(gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(2.0f);
            offer.SetActive(false);
            yield return new WaitForSeconds(1);
            offer.SetActive(aa.instance.zBonusAvailable);
            offerSlider.value = (float)aa.instance.zBonusOfferTimeRemaining / (float)aa.instance.zBonusDuration;
        }
    }

	/// <summary>
	/// Food turns red at 25 or below, amber below 65 and green from 65; energy uses 10 and 30 in
	/// the same way. For example, food at 40 is amber and energy at 30 is green.
	/// </summary>
	void Update()
    {
        foodSlider.value = PlayerManager.instance.food;
        energySlider.value = PlayerManager.instance.energy;

        if (foodSlider.value <= 25)
        {
            foodSlider.fillRect.gameObject.GetComponent<Image>().color = red;
        }
        else if (foodSlider.value < 65)
        {
            foodSlider.fillRect.gameObject.GetComponent<Image>().color = amber;
        }
        else
        {
            foodSlider.fillRect.gameObject.GetComponent<Image>().color = green;
        }

        if (energySlider.value <= 10)
        {
            energySlider.fillRect.gameObject.GetComponent<Image>().color = red;
        }
        else if (energySlider.value < 30)
        {
            energySlider.fillRect.gameObject.GetComponent<Image>().color = amber;
        }
        else
        {
            energySlider.fillRect.gameObject.GetComponent<Image>().color = green;
        }
        // starvingText uses its own threshold: it shows only when food is below 0.25, so at 0 but
        // not at 1.
        starvingText.gameObject.SetActive(foodSlider.value < 0.25f);
    }

    /// <summary>
    /// Reports whether the energy slider's AudioSource is playing, the same check that
    /// ShowNotEnoughEnergy uses so that its warnings do not overlap.
    /// </summary>
    public bool isRecovering
    {
        get
        {
            return energySlider.GetComponent<AudioSource>().isPlaying;
        }
    }
    /// <summary>
    /// Must be run with StartCoroutine. It stops at once if the warning sound is already playing;
    /// otherwise it plays the sound and blinks the warning three times, 0.9 seconds on and 0.3 off,
    /// about 3.3 seconds in all.
    /// </summary>
    public IEnumerator ShowNotEnoughEnergy()
    {
        if (energySlider.GetComponent<AudioSource>().isPlaying)
            yield break;

        energySlider.GetComponent<AudioSource>().Play();
        notEnoughEnergy.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.9f);
        notEnoughEnergy.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        notEnoughEnergy.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.9f);
        notEnoughEnergy.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        notEnoughEnergy.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.9f);
        notEnoughEnergy.gameObject.SetActive(false);
    }

    public void UpdateStateDisplay(PlayerState state)
    {
        // previousPlayerState changes only on a real change, so reapplying the current state keeps
        // the state that leaving the scope returns to.
        if (state != currentPlayerState) previousPlayerState = currentPlayerState;
        currentPlayerState = state;

        PlayerWeapon currentWeapon = PlayerWeapon.None;
        // Any hand-gun group is a gun, and it is scoped if it also contains one of the two sniper
        // names; other groups starting with hand- count as melee, and anything else counts as
        // None.
        if(GameManager.instance.holdItemGroup.StartsWith("hand-gun"))
        {
            if(GameManager.instance.holdItemGroup.Contains("gunautosniper") || GameManager.instance.holdItemGroup.Contains("gunm24"))
                currentWeapon = PlayerWeapon.ScopedGun;
            else
                currentWeapon = PlayerWeapon.Gun;
        }
        else if(GameManager.instance.holdItemGroup.StartsWith("hand-"))
            currentWeapon = PlayerWeapon.Melee;

        // Walking shows the full control set; the scope button appears only for scoped guns, and
        // the reticle only for guns with the first-person camera.
        if (state == PlayerState.Walking)
        {
            BtnJump.gameObject.SetActive(true);
            BtnPause.gameObject.SetActive(true);
            BtnVehicle.gameObject.SetActive(GameManager.instance.nearVehicle);
            BtnScope.gameObject.SetActive(currentWeapon == PlayerWeapon.ScopedGun);
            BtnHeadLights.gameObject.SetActive(false);
            BtnCam.gameObject.SetActive(true);
            BtnShop.gameObject.SetActive(true);
            BtnCraft.gameObject.SetActive(true);
            BtnInventory.gameObject.SetActive(true);
            BtnTalk.gameObject.SetActive(true);
            chatContainer.SetActive(!PhotonNetwork.offlineMode);
            hudReticle.SetActive((currentWeapon == PlayerWeapon.Gun || currentWeapon == PlayerWeapon.ScopedGun) && GameManager.instance.camMode == "firstperson");
            fuelContainer.SetActive(false);
            ammoContainer.SetActive(currentWeapon == PlayerWeapon.Gun || currentWeapon == PlayerWeapon.ScopedGun);

            Minimap.SetActive(true);
            ScopeView.SetActive(false);
            PlayerStateContainer.SetActive(true);
        }
        else if (state == PlayerState.Driving)
        {
            // Driving hides jump, scope, craft, reticle and ammo, and shows headlights and fuel.
            BtnJump.gameObject.SetActive(false);
            BtnPause.gameObject.SetActive(true);
            BtnVehicle.gameObject.SetActive(GameManager.instance.nearVehicle);
            BtnScope.gameObject.SetActive(false);
            BtnHeadLights.gameObject.SetActive(true);
            BtnCam.gameObject.SetActive(true);
            BtnShop.gameObject.SetActive(true);
            BtnCraft.gameObject.SetActive(false);
            BtnInventory.gameObject.SetActive(true);
            BtnTalk.gameObject.SetActive(true);
            chatContainer.SetActive(!PhotonNetwork.offlineMode);
            hudReticle.SetActive(false);
            fuelContainer.SetActive(true);
            ammoContainer.gameObject.SetActive(false);

            Minimap.SetActive(true);
            PlayerStateContainer.SetActive(true);
            ScopeView.SetActive(false);
        }
        else if(state == PlayerState.AimingDownScope)
        {
            // Aiming keeps only the vehicle, scope and ammo controls plus chat when online, hides
            // the pause button, minimap and status panel, and shows ScopeView.
            BtnJump.gameObject.SetActive(false);
            BtnPause.gameObject.SetActive(false);
            BtnVehicle.gameObject.SetActive(GameManager.instance.nearVehicle);
            BtnScope.gameObject.SetActive(true);
            BtnHeadLights.gameObject.SetActive(false);
            BtnCam.gameObject.SetActive(false);
            BtnShop.gameObject.SetActive(false);
            BtnCraft.gameObject.SetActive(false);
            BtnInventory.gameObject.SetActive(false);
            BtnTalk.gameObject.SetActive(false);
            chatContainer.SetActive(!PhotonNetwork.offlineMode);
            hudReticle.SetActive(false);
            fuelContainer.SetActive(false);
            ammoContainer.gameObject.SetActive(true);

            Minimap.SetActive(false);
            PlayerStateContainer.SetActive(false);
            ScopeView.SetActive(true);
        }

        // Ammo and fuel text are refreshed in every state, even where their containers are hidden.
        ammoText.text = aa.instance.ppammo.ToString();
        gasText.text = aa.instance.ppfuel.ToString();
    }

    /// <summary>
    /// Each menu button opens its menu through UI and then reapplies the current layout without
    /// changing state.
    /// </summary>
    public void OnButtonInventoryClick()
    {
        UI.Instance.ShowMenu(MenuType.Inventory);
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonCraftClick()
    {
        UI.Instance.ShowMenu(MenuType.Crafting);
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonShopClick()
    {
        UI.Instance.ShowMenu(MenuType.ShopInGame);
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonMenuClick()
    {
        UI.Instance.ShowMenu(MenuType.Pause);
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonFireClick()
    {
        LocalPlayerMove.Instance.clickAttackButton();
        // Refreshes the ammo text right after the attack, so any ammo change shows without waiting
        // for UpdateStateDisplay.
        ammoText.text = aa.instance.ppammo.ToString();
    }
    public void OnRunToggleChange(bool isOn)
    {
        walkImage.gameObject.SetActive(!isOn);
    }
    /// <summary>
    /// Push-to-talk: holding sets Transmit on the local recorder and shows TRANSMIT; releasing
    /// clears it and shows Talk when joined, or the raw client state otherwise.
    /// </summary>
    public void OnTalkButtonDown(BaseEventData eventData)
    {
        if (GameManager.instance.player != null && GameManager.instance.player.GetComponent<PhotonVoiceRecorder>() != null)
        {
            GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Transmit = true;
            voiceStateText.text = "TRANSMIT";
        }
    }
    public void OnTalkButtonRelease(BaseEventData eventData)
    {
        if (GameManager.instance.player != null && GameManager.instance.player.GetComponent<PhotonVoiceRecorder>() != null)
        {
            GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Transmit = false;
        }

        if (PhotonVoiceNetwork.ClientState == ClientState.Joined)
        {
            voiceStateText.text = "Talk";
        }
        else
        {
            voiceStateText.text = PhotonVoiceNetwork.ClientState.ToString();
        }
    }
    /// <summary>
    /// In a car it toggles the car camera, and on foot the normal camera; any mode other than
    /// thirdperson switches to thirdperson. The layout is reapplied because the reticle depends on
    /// camMode.
    /// </summary>
    public void OnButtonCameraClick()
    {
        if (GameManager.instance.incar)
        {
            if (GameManager.instance.camModeCar == "thirdperson")
                GameManager.instance.carCamSwitch("firstperson");
            else
                GameManager.instance.carCamSwitch("thirdperson");
        }
        else
        {
            if (GameManager.instance.camMode == "thirdperson")
                GameManager.instance.switchCamera("firstperson");
            else
                GameManager.instance.switchCamera("thirdperson");
        }
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonJumpClick()
    {
        LocalPlayerMove.Instance.clickJumpButton();
    }
    /// <summary>
    /// Keeps currentPlayerState as it is, so the layout refresh picks up only values read from
    /// GameManager, such as nearVehicle and the held item.
    /// </summary>
    public void OnButtonVehicleClick()
    {
        GameManager.instance.getInOutCar();
        UpdateStateDisplay(currentPlayerState);
    }
    public void OnButtonHeadlightsClick()
    {
        GameManager.instance.headlights();
    }
    /// <summary>
    /// Entering the scope updates the layout first, then saves camMode and switches to the scope
    /// camera. Leaving restores previousPlayerState and the saved camera, then stores the camMode
    /// that results. For example, firstperson goes to scope and then back to firstperson.
    /// </summary>
    public void OnButtonScopeClick()
    {
        if(currentPlayerState == PlayerState.AimingDownScope)
        {
            UpdateStateDisplay(previousPlayerState);
            GameManager.instance.switchCamera(previousCamera);
            previousCamera = GameManager.instance.camMode;
        }
        else
        {
            UpdateStateDisplay(PlayerState.AimingDownScope);
            previousCamera = GameManager.instance.camMode;
            GameManager.instance.switchCamera("scope");
        }
    }
}
