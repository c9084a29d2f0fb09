/*
 * Runs a shrinking circular play zone over the terrain, with blueZone as the current zone and
 * whiteZone as the next target. The master client, or an offline game, sets stage 0 at the terrain
 * centre and broadcasts the state through the SetState RPC. Other clients ask the master for it
 * through GetState. Each frame every client moves and scales blueZone toward whiteZone from the
 * shared server timestamp. Only the master advances the stage, picks a new random whiteZone centre
 * and rebroadcasts.
 */
using UnityEngine;

public class KOTH_Gas : MonoBehaviour
{
    /// <summary>
    /// Index i holds stage i's values. Delay and contraction times are seconds, multiplied by 1000
    /// to match the millisecond ServerTimestamp. SetState reads Stage_Radii[currentStage + 1], so
    /// the radii need one more entry than the highest stage.
    /// </summary>
    public int[] Stage_Radii;
    public int[] Stage_Delay;
    public int[] Stage_ContractionTime;
    public int[] Stage_Damage;

    public Terrain worldTerrain;
    public GameObject whiteZone, blueZone;

    [HideInInspector]
    public int currentStage;

    [HideInInspector]
    public float currentStageStartTime;
    PhotonView PView;

    Vector3 blueZoneOrigin;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code sees null once the zone is gone.
    /// </summary>
    public static KOTH_Gas I { get; private set; }

    void Awake()
    {
        PView = GetComponent<PhotonView>();
        I = this;
    }
    void Start()
    {
        Debug.Log("Gas started: " + this.currentStage + ", current time: " + PhotonNetwork.ServerTimestamp);

        // Online non-master clients skip local setup and wait for the master's SetState reply.
        if (!PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode)
        {
            PView.RPC("GetState", PhotonTargets.MasterClient, PhotonNetwork.player.ID);
            return;
        }
        this.currentStageStartTime = PhotonNetwork.ServerTimestamp;
        this.currentStage = 0;
        // Terrain position plus half its size gives the terrain centre; the next line then fixes
        // height at 10.
        this.blueZone.transform.position = this.worldTerrain.transform.position + (this.worldTerrain.terrainData.size * 0.5f);
        this.blueZone.transform.position = new Vector3(this.blueZone.transform.position.x, 10, this.blueZone.transform.position.z);
        // The radius is used directly as a uniform scale on all three axes.
        this.blueZone.transform.localScale = new Vector3(this.Stage_Radii[this.currentStage], this.Stage_Radii[this.currentStage], this.Stage_Radii[this.currentStage]);
        this.blueZoneOrigin = this.blueZone.transform.position;

        this.whiteZone.transform.position = this.blueZone.transform.position;
        this.whiteZone.transform.localScale = this.blueZone.transform.localScale;

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            PView.RPC("SetState", player, this.currentStage, this.currentStageStartTime, this.whiteZone.transform.position.x, this.whiteZone.transform.position.z, this.blueZoneOrigin.x, this.blueZoneOrigin.z);
        }
    }

    private void OnDestroy()
    {
        I = null;
    }

    public bool IsInside(Vector3 position)
    {
        // Uses only the x scale, which this class always sets equal on all axes.
        return (position - this.blueZone.transform.position).magnitude < this.blueZone.GetComponent<SphereCollider>().radius * this.blueZone.transform.localScale.x;
    }

    public Vector3 ActiveCentre
    {
        get
        {
            return this.blueZone.transform.position;
        }
    }

    [PunRPC]
    void GetState (int playerId)
    {
        // Only the master holds the authoritative stage, so it alone replies, and only to the
        // requesting player.
        if(!PhotonNetwork.isMasterClient){
            Debug.LogError("Requested Gas state from non-master client");
            return;
        }
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
           if (player.ID == playerId)
           {
              PView.RPC("SetState", player, this.currentStage, this.currentStageStartTime, this.whiteZone.transform.position.x, this.whiteZone.transform.position.z, this.blueZoneOrigin.x, this.blueZoneOrigin.z);
           }
        }
    }

    [PunRPC]
    void SetState(int serverStage, float serverStagestartTime, float x, float z, float bx, float bz)
    {
        this.currentStage = serverStage;
        this.currentStageStartTime = serverStagestartTime;
        this.whiteZone.transform.position = new Vector3(x, 10, z);
        // whiteZone takes the next stage's radius and blueZone the current one. blueZoneOrigin is
        // updated too, so Update interpolates from this new origin.
        this.whiteZone.transform.localScale = new Vector3(this.Stage_Radii[this.currentStage + 1], this.Stage_Radii[this.currentStage + 1], this.Stage_Radii[this.currentStage + 1]);
        this.blueZone.transform.position = this.blueZoneOrigin = new Vector3(bx, 10, bz);
        this.blueZone.transform.localScale = new Vector3(this.Stage_Radii[this.currentStage], this.Stage_Radii[this.currentStage], this.Stage_Radii[this.currentStage]);
    }
    // Update is called once per frame
    void Update()
    {
        // Elapsed milliseconds since the current stage began.
        float timeFromStart = PhotonNetwork.ServerTimestamp - this.currentStageStartTime;

        // Light zone update
        if (this.currentStage < (this.Stage_Radii.Length - 1) && this.currentStage < (this.Stage_Delay.Length - 1))
        {
            // The radius lost over this stage, e.g. radii 1000 then 600 give 400.
            float maxSize = this.Stage_Radii[this.currentStage] - this.Stage_Radii[this.currentStage + 1];
            var timeIntoContraction = (timeFromStart - (this.Stage_Delay[this.currentStage] * 1000));
            // Contraction runs only after the delay. With a delay of 30 and a contraction of 60,
            // that is from 30000 to 90000 ms.
            if (timeIntoContraction > 0 && timeIntoContraction < (this.Stage_ContractionTime[this.currentStage]*1000)) // is contracting
            {
                float contractionFactor = timeIntoContraction / (this.Stage_ContractionTime[this.currentStage] * 1000);
                // Halfway through with radii 1000 and 600: 1000 - 400 * 0.5 = 800. The clamp keeps
                // the size between the two radii.
                float newSize = Mathf.Clamp((this.Stage_Radii[this.currentStage] - (maxSize * ((timeIntoContraction) / (this.Stage_ContractionTime[this.currentStage]*1000)))), this.Stage_Radii[this.currentStage + 1], this.Stage_Radii[this.currentStage]);
                this.blueZone.transform.localScale = new Vector3(newSize, newSize, newSize);
                var diff = this.whiteZone.transform.position - this.blueZoneOrigin;
                // The centre slides linearly from the origin to the white centre by the same
                // fraction as the shrink.
                this.blueZone.transform.position = this.blueZoneOrigin + (diff * contractionFactor);
            }
        }

        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            // The stage ends once its delay plus contraction time has passed.
            if (timeFromStart > (this.Stage_Delay[this.currentStage] * 1000) + (this.Stage_ContractionTime[this.currentStage]*1000))
            {
                // The last stage reached is Stage_Delay.Length - 2; with five entries, stages run
                // 0 to 3.
                if (this.currentStage < (this.Stage_Delay.Length - 2))
                {
                    Debug.Log("Stage changed from " + this.currentStage + " to: " + (this.currentStage + 1));
                    // Stage has changed
                    this.currentStage++;
                    this.currentStageStartTime = PhotonNetwork.ServerTimestamp;
                    var previousPosition = this.whiteZone.transform.position;
                    // insideUnitCircle lies in the unit disc, so with radii 1000 then 600 the
                    // offset is at most 0.5 * 400 = 200 units.
                    var newRadius = 0.5f*UnityEngine.Random.insideUnitCircle*(this.Stage_Radii[this.currentStage-1]-this.Stage_Radii[(this.currentStage)]);
                    this.whiteZone.transform.position += new Vector3(newRadius.x, 10, newRadius.y);
                    foreach (PhotonPlayer player in PhotonNetwork.playerList)
                    {
                        // The old white centre is sent as the new blue origin, so the zone shrinks
                        // from where it last ended.
                        PView.RPC("SetState", player, this.currentStage, this.currentStageStartTime, this.whiteZone.transform.position.x, this.whiteZone.transform.position.z, previousPosition.x, previousPosition.z);
                    }
                }
            }
        }
    }
}
