/// <summary>
/// Singleton holding the session count, the last and requested Photon room names and game modes,
/// and room_ settings as strings; rpc_takeHit ignores player hits when room_pv is "1".
/// </summary>
public class pubs : Singleton<pubs> {
	protected pubs() {}

	public int sessions = 0;
    public string myGlobalVar = "whatever";
    public string lastGameMode = "";
    public string lastRoomName = "";

    public string photonIntent = "";

    public string photonRoomName = "";
    public string photonGameMode = "";

    public string room_mp = "";
    public string room_pp = "";
    public string room_sv = "";
    public string room_pv = "";
    public string room_ps = "";
    public string room_sd = "";
    public string room_td = "";
    public string room_cc = "";
}
