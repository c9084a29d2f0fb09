/*
 * Pause menu that loads the voice, swap-controls and sensitivity settings from aa.instance when
 * shown and saves each change through savePlayerPrefs. Offline, it freezes time while enabled and
 * restores it on disable, and it hides the voice toggle and shows the subtitle; online, the game
 * keeps running.
 */
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.UI;

public class UI_PauseMenu : UI_Menu
{
    public Toggle voiceToggle;
    public Text voiceEnabledText;
    public Toggle swapControlsToggle;
    public Slider sensitivitySlider;

    void OnEnable()
    {
        voiceToggle.isOn = aa.instance.ppvoicechat == 1;
        voiceToggle.gameObject.SetActive(!PhotonNetwork.offlineMode);
        Subtitle.gameObject.SetActive(PhotonNetwork.offlineMode);
        swapControlsToggle.isOn = aa.instance.ppswapcontrols == 1;
        sensitivitySlider.value = (float)aa.instance.ppsens;

        if (PhotonNetwork.offlineMode)
            Time.timeScale = 0; // Pause game.

        AdManager.instance.showInterstitial();
    }
    void OnDisable()
    {
        if(PhotonNetwork.offlineMode)
            Time.timeScale = 1; // Unpause game.
    }

    /// <summary>
    /// Turning voice on while online connects to the voice network and leaves the local recorder
    /// with Detect and Transmit off, so sound is sent only while the talk button is held; every
    /// other case disconnects.
    /// </summary>
    public void OnVoiceToggle(bool isOn)
    {
        if(isOn)
            voiceEnabledText.text = "Voice Enabled";
        else
            voiceEnabledText.text = "Voice Disabled";

        aa.instance.ppvoicechat = isOn ? 1 : 0;
        aa.instance.savePlayerPrefs();

        if (isOn && !PhotonNetwork.offlineMode) // Only connect online.
        {
            PhotonVoiceNetwork.Connect();

            if (GameManager.instance.player != null && GameManager.instance.player.GetComponent<PhotonVoiceRecorder>() != null)
            {
                GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Detect = false;
                GameManager.instance.player.GetComponent<PhotonVoiceRecorder>().Transmit = false;
            }
        }
        else
        {
            PhotonVoiceNetwork.Disconnect();
        }
    }
    /// <summary>
    /// Reads the toggle's own isOn rather than the parameter, so both agree only when the toggle
    /// raised the call.
    /// </summary>
    public void OnSwapControlsToggle(bool isOn)
    {
        aa.instance.ppswapcontrols = swapControlsToggle.isOn ? 1 : 0;
        aa.instance.savePlayerPrefs();
    }
    public void OnSensitivityChange()
    {
        // The slider value is truncated to an int, so 3.9 is stored as 3.
        aa.instance.ppsens = (int)sensitivitySlider.value;
        aa.instance.savePlayerPrefs();
    }
}
