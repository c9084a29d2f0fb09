/*
 * Death screen that plays a timed fade-in of its background and texts, then loads the testmenu
 * scene about 5.5 seconds after it opens unless respawn is chosen. Respawn stops that sequence,
 * shows an interstitial ad, waits two seconds, disconnects from Photon and loads testmain2. The
 * menu button hides the banner ad and disconnects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_DeathScreen : UI_Menu
{
    public Image            background;
    public Button           respawnButton;
    public Button           menuButton;

    void OnEnable()
    {
        Description.gameObject.SetActive(false);

        Subtitle.gameObject.SetActive(false);
        Title.gameObject.SetActive(false);

        StartCoroutine("EndAnim");
    }

    IEnumerator EndAnim()
    {
        // The renderer alpha is zeroed first so CrossFadeAlpha fades up from transparent over
        // three seconds.
        background.canvasRenderer.SetAlpha(0f);
        background.gameObject.SetActive(true);
        background.CrossFadeAlpha(1f, 3f, true);

        yield return new WaitForSeconds(1f);

        Description.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        Description.CrossFadeAlpha(0f, 1f, true);
        yield return new WaitForSeconds(1f);

        this.Title.gameObject.SetActive(true);
        Title.canvasRenderer.SetAlpha(0f);
        Title.CrossFadeAlpha(1f, 1f, true);
        yield return new WaitForSeconds(0.5f);


        Subtitle.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene("testmenu");
    }

    public void OnMenusClick()
    {
        AdManager.instance.hideBannerAd ();
        StartCoroutine("MenusFallback");
    }

    public void OnRespawnClick()
    {
        AdManager.instance.showInterstitial ();
        // Stopping by name works because OnEnable started EndAnim by name; this prevents EndAnim's
        // load of testmenu.
        StopCoroutine("EndAnim");
        StartCoroutine("RespawnFallback");
    }

    IEnumerator MenusFallback()
    {
        PhotonNetwork.Disconnect();
        while(PhotonNetwork.connected)
            yield return new WaitForEndOfFrame();
    }

    IEnumerator RespawnFallback()
    {
        yield return new WaitForSeconds(2f);
        PhotonNetwork.Disconnect();
        while (PhotonNetwork.connected)
            yield return new WaitForEndOfFrame();
        // timeScale is reset to 1 before loading because it persists across scene loads.
        Time.timeScale = 1f;
        SceneManager.LoadScene("testmain2");
    }
}
