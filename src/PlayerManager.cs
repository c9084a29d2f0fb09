/*
 * Tracks the local player's health, stats and HUD, and turns hits into networked damage.
 * registerHit broadcasts a hit RPC to every client. Each client's rpc_takeHit acts only if it owns
 * the victim ID: it applies the protection checks, reduces damage by worn armour and, when health
 * reaches zero, notifies the others through rpc_allocateKills, reports the death to GameManager
 * and runs killPlayer. initLocalPlayerProperies publishes the nickname and "td" custom properties
 * that rpc_takeHit later reads from attackers, and shieldFrom fills the sfrom list that
 * rpc_takeHit consults. Health is kept on a 0 to 1000 scale and mirrored on the HUD bar through
 * showHudHealth.
 */
using System.Collections;
using System.Linq;
using Photon;
using System;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class PlayerManager : Photon.MonoBehaviour {
    private static PlayerManager s_Instance = null;
    /// <summary>
    /// Lazy singleton. It first looks for an existing PlayerManager in the scene, and only if none
    /// is found creates a new GameObject carrying one, so the getter returns a component even in a
    /// scene that had none.
    /// </summary>
    public static PlayerManager instance {
        get {
            if( s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(PlayerManager)) as PlayerManager;
            }
            if (s_Instance == null) { 
                GameObject go = new GameObject("PlayerManager");
                s_Instance = go.AddComponent(typeof(PlayerManager)) as PlayerManager;
                Debug.Log("Could not locate a PlayerManager object.  PlayerManager was Generated Automaticly.");
            }
            return s_Instance;
        }
    }

    public GameObject vehicle;
    public string nickname = "";
    public string killedby = "";
    /// <summary>
    /// Health uses a 0 to 1000 scale; showHudHealth divides by 1000 to fill the slider.
    /// </summary>
    public float health = 1000.0f;
    public float energy = 50.0f;
    public float food = 100.0f;
    public Slider hudHealthBar;
    public GameObject hudtextPlayerNames;
    public GameObject bloodFrame;
    /// <summary>
    /// Counts gun hits taken; once it passes three, rpc_takeHit drops health to 1 before applying
    /// damage.
    /// </summary>
    public int htshot = 0;
    public bool inVehicle;
    public int kills;
    public int deaths;
    public int didhit;
    public int gothit;

    public GameObject hudNewPlayerToast;
    public TextMesh hudguitextNewPlayerName;
    public GameObject hudOldPlayerToast;
    public TextMesh hudguitextOldPlayerName;
 
    public bool gmode = false;
    public bool hmode = false;
    /// <summary>
    /// IDs of players whose hits this client ignores, stored as "~id/" entries such as "~5/~12/".
    /// The delimiters stop ID 1 from matching inside "~12/".
    /// </summary>
    private string sfrom = "";
    public GameObject player;
    public string clothes = "Tops-GreenJacket,Pants-Jeans,Feet-ArmyBoots,";

    // Use this for initialization
    void Start () {

    }

    #region Player Toasts

    void hideNewPlayerToast() {
    }
    void hideOldPlayerToast() {
    }

    void deactivatePlayerToast() {
    }

    public void showNewPlayer (PhotonPlayer newPlayer) {
        
    }

    public void showOldPlayer(PhotonPlayer oldPlayer) {

    }

    #endregion

    /// <summary>
    /// Sends the hit to every client, this one included. Only the client whose local player ID
    /// equals victimID applies it.
    /// </summary>
    public void registerHit (string weaponType, string weaponModel, int weaponPower, int ownerID, string ownerType, int victimID, string victimType) {
        photonView.RPC("rpc_takeHit", PhotonTargets.All, weaponType, weaponModel, weaponPower, ownerID, ownerType, victimID, victimType);
    }

    [PunRPC]
    void rpc_takeHit (string weaponType, string weaponModel, int weaponPower, int ownerID, string ownerType, int victimID, string victimType) {

        // Every client receives this RPC, but only the victim's own client changes its health.
        if (PhotonNetwork.player.ID == victimID) {

            // A player-caused hit is dropped in three cases: the room's pv value is "1", the
            // attacker's "td" property is "1", or the attacker is listed in sfrom. Hits from
            // non-player owners skip all three checks.
            if (ownerType == "player") {

                if (pubs.Instance.room_pv == "1")
                {
                    return;
                }

                PhotonPlayer attacker = PhotonPlayer.Find(ownerID);

                if (attacker != null)
                {
                    string attackerTd = (string)attacker.CustomProperties["td"];
                    if(attackerTd == "1")
                    {
                        return;
                    }

                    killedby = (string)attacker.CustomProperties["nickname"];
                }         

                string check = "~" + ownerID + "/";
                if (sfrom.Contains(check))
                {
                    print("protected from " + check);
                    return;
                }
            }

            // The blood overlay is shown even when health is already zero and the hit is then
            // ignored.
            this.bloodFrame.gameObject.SetActive(true);

            // When health is already at zero, the method stops here, so later hits cannot trigger
            // a second death, kill credit or ragdoll.
            if (this.health <= 0) {
                return;
            }

            // Health above 1100 is outside the range setHealth and increaseHealth allow, so it is
            // dropped to 1 before damage is applied.
            if (this.health > 1100) {
                this.health = 1;
            }

            if (weaponType == "gun")
            {
                this.htshot++;

                // From the fourth gun hit on, health is set to 1, so any damage of at least 1
                // after armour kills.
                if (this.htshot > 3)
                {
                    this.health = 1;
                }
            }

            // Sums armourProvided over every non-empty body slot. A slot adds nothing if its item
            // group has no prefab or the prefab lacks ItemProps.
            float totalarmour = 0;

            for (int i = 0; i < InvManager.instance.bbody.Length; i++) {

                if ( string.IsNullOrEmpty(InvManager.instance.bbody[i].itemName) ) { continue; }

                GameObject bodyItemPrefab = InvManager.instance.getPrefab( InvManager.instance.getGroup(InvManager.instance.bbody[i].itemName) );

                if (bodyItemPrefab != null) {
                    ItemProps props = bodyItemPrefab.GetComponent<ItemProps>();
                    if (props != null) {
                        totalarmour = totalarmour + props.armourProvided;
                    }
                }
            }

            // Armour cuts damage by half its value as a percentage. For example, 40 armour gives
            // 0.2, so a 100-power hit deals 100 - 20 = 80.
            float halfinvwarmour = 0.5f * (totalarmour / 100.0f);

            float damgfrom = weaponPower - (weaponPower * halfinvwarmour);

            // The cast truncates toward zero, so 80.6 becomes 80.
            reduceHealth((int)damgfrom);

            // On death, kill credit is sent to the other clients before GameManager.die and
            // killPlayer run locally.
            if (this.health <= 0) {
                killedby = ownerType;

                if (ownerType == "player")
                {
                    PhotonPlayer killer = PhotonPlayer.Find(ownerID);
                    if (killer != null)
                    {
                        killedby = (string)killer.CustomProperties["nickname"];
                    }

                    // Sent to Others only, so the victim's own client posts no chat line for its
                    // own death from this RPC.
                    photonView.RPC("rpc_allocateKills", PhotonTargets.Others, ownerID, (string)PhotonNetwork.player.CustomProperties["nickname"]);
                }

                GameManager.instance.die(killedby, ownerID);
                killPlayer();
            }
        }

    }

    [PunRPC]
    void rpc_allocateKills (int ownerID, string killedPlayerName) {

        // The killer increments its own kill counter; every other client posts a chat line naming
        // the killer and the victim.
        if (PhotonNetwork.player.ID == ownerID)
        {
            aa.instance.pppkills++;
            UI_PlayerHudChatSystem.I.AddChat("Game", "You killed " + killedPlayerName);
        }
        else
        {
            UI_PlayerHudChatSystem.I.AddChat("Game", killedPlayerName + " killed by " + PhotonPlayer.Find(ownerID).NickName);
        }
    }

    /// <summary>
    /// Resets the per-life counters and publishes this player's nickname and td flag as Photon
    /// custom properties, which rpc_takeHit reads on other clients. It then caps health at 1000 and
    /// refreshes the HUD. In multiplayer it announces this player to the others, and finally saves
    /// prefs.
    /// </summary>
    public void initLocalPlayerProperies() {

        kills = 0;
        deaths = 0;

        didhit = 0;
        gothit = 0;

        killedby = "";

        ExitGames.Client.Photon.Hashtable _myCustomProperties = new ExitGames.Client.Photon.Hashtable();
        _myCustomProperties.Add("nickname", nickname);

		// td mirrors aa.instance.ppturd: "1" when it equals 1, otherwise "0".
		if (aa.instance.ppturd == 1)
		{
	        _myCustomProperties.Add("td", "1");
		}
		else
		{
	        _myCustomProperties.Add("td", "0");		
		}

		PhotonNetwork.SetPlayerCustomProperties(_myCustomProperties);
        if (this.health > 1000) {
            this.health = 1000;
        }

        showHudHealth();

        if (aa.instance.gameMode == "MultiPlayer")
        {
            photonView.RPC("rpc_newPlayer", PhotonTargets.Others, PhotonNetwork.player.ID);
        }

        aa.instance.savePlayerPrefs();

    }

    [PunRPC]
    void rpc_newPlayer(int pID) {
        PhotonPlayer p = PhotonPlayer.Find(pID);
        if (p != null) {
            showNewPlayer(p);
        }
    }

	/// <summary>
	/// Position and rotation are captured before any vehicle exit. If the driver state is
	/// non-empty, the player leaves the car, is unparented, and the ragdoll spawns 2 units higher.
	/// Both movement components are then told to die, the inventory is dropped, and a ragdoll is
	/// requested at the captured pose.
	/// </summary>
	public void killPlayer(){
        Vector3 playerpos = player.transform.position;
        Quaternion playerrot = player.transform.rotation;

        if (VehicleMan.instance.localDriverState != "") {
            GameManager.instance.getInOutCar();
            player.transform.parent = null;
            playerpos.y += 2.0f;
        }

        player.GetComponent<LocalPlayerMove>().die();
        player.GetComponent<NetworkPlayerMove>().die();

        int PvID = player.GetComponent<PhotonView>().viewID;
        int playerID = PhotonNetwork.player.ID;
        InvManager.instance.dropAll();

        RDMan.instance.requestRagdoll(playerID, playerpos, playerrot);
    }

    [PunRPC]
    void rpc_createDestroyedPlayer(int pvID, int playerID, Vector3 pos, Quaternion rot, string bodyitems, string backpackitems)
    {
        PhotonView pv = PhotonView.Find(pvID);
        if (pv != null) {

            Transform pt = pv.gameObject.GetComponent<Transform>();
            if (pt)
            {
                if (pv.isMine)
                {
                }
            }
        }
    }		
    #region HUD

    /// <summary>
    /// Clamps into 0..1000 before refreshing the bar; for example, 1500 becomes 1000 and -20
    /// becomes 0.
    /// </summary>
    public void setHealth(int thehealth) {
        this.health = thehealth;

        if (this.health < 0) {
            this.health = 0;
        }
        else if (this.health > 1000) {
            this.health = 1000;
        }

        showHudHealth();
    }

    /// <summary>
    /// Updates only when UI_PlayerHUD.I exists. The fill is red below 0.35, amber below 0.666 and
    /// green otherwise; for example, health 500 gives 0.5, which shows amber.
    /// </summary>
    public void showHudHealth() {

        if (UI_PlayerHUD.I != null)
		{
	        this.hudHealthBar.value = this.health / 1000.0f;

            if (this.hudHealthBar.value < 0.35f)
            {
                this.hudHealthBar.fillRect.GetComponent<Image>().color = UI_PlayerHUD.I.red;
            }
            else if (this.hudHealthBar.value < 0.666f)
            {
                this.hudHealthBar.fillRect.GetComponent<Image>().color = UI_PlayerHUD.I.amber;
            }
            else
            {
                this.hudHealthBar.fillRect.GetComponent<Image>().color = UI_PlayerHUD.I.green;
            }        
		}
    }

    private void dd(string msg)
    {
    }
    #endregion

    /// <summary>
    /// Caps at 1000 only; a negative amount is not floored here.
    /// </summary>
    public void increaseHealth(int amt) {
        this.health = this.health + amt;

        if (this.health > 1000) {
            this.health = 1000;
        }

        showHudHealth();
    }

    /// <summary>
    /// Floors at 0 only; the upper bound is not checked here.
    /// </summary>
    public void reduceHealth(int amt) {
        this.health = this.health - amt;

        if (this.health < 0) {
            this.health = 0;
        }

        showHudHealth();
    }

    /// <summary>
    /// For another player's ID, it appends "~pid/" to sfrom once, so later hits from that player
    /// are ignored on this client. For this player's own ID, it instead publishes td = "1", sets
    /// ppturd to 1 and calls showTD, so every other client ignores this player's hits.
    /// </summary>
    public void shieldFrom(int pid) {

        if (PhotonNetwork.player.ID != pid) {

            string check = "~" + pid + "/";

            if (sfrom.Contains(check)) {
                
            } else {
                sfrom = sfrom + "~" + pid + "/";
            }     
        }
        else
        {
            print("shieldfrom for targ player");

			ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

            customProperties.Add("td", "1");

			PhotonNetwork.SetPlayerCustomProperties(customProperties);

            aa.instance.ppturd = 1;

            GameManager.instance.showTD();

        }
    }
}
