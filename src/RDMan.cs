/*
 * Pools ragdoll objects and death markers, found by tag in Start, and keeps them in step across
 * clients over Photon. A death request goes to the master client, which picks a ragdoll and tells
 * every client its name. Each client then hides the dead player, places that ragdoll and its
 * paired marker, and, if the local player died, moves the camera. Start must fill both arrays
 * before any request or position sync runs.
 */
using UnityEngine;

public class RDMan : Photon.MonoBehaviour {

    private static RDMan s_Instance = null;
    public GameObject deadplayerMarker;
    public GameObject[] aMarkers;

    private GameObject[] aplayerRD;

    /// <summary>
    /// Returns the scene's RDMan, or creates a new GameObject carrying one if none exists.
    /// </summary>
    public static RDMan instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(RDMan)) as RDMan;
            }

            if (s_Instance == null) {
                GameObject obj = new GameObject("RDMan");
                s_Instance = obj.AddComponent(typeof(RDMan)) as RDMan;
                Debug.Log("Could not locate an RDMan object.  AManager was Generated Automaticly.");
            }
            return s_Instance;
        }
    }

    void Start() {
        aplayerRD = GameObject.FindGameObjectsWithTag("playerRD");
        // Names are numbered from 1 in the order the tag search returns, such as playerRD1 and
        // playerRD2; RPCs find ragdolls by these names.
        int n = 1;
        foreach (var p in aplayerRD) {
            p.name = "playerRD" + n; 
            p.GetComponent<RDscript>().reset();
            // An inactive ragdoll counts as free in getRagdoll.
            p.SetActive(false);
            n++;
        }
        aMarkers = GameObject.FindGameObjectsWithTag("deadplayer");
        n = 1;
        foreach (var p in aMarkers) {
            p.name = "playerXD" + n;
            p.transform.position = Vector3.zero;   
            n++;
        }
    }

    public void requestRagdoll(int pid, Vector3 pos, Quaternion rot) {
        // Only the master client chooses the ragdoll, so every client activates the same pool
        // entry.
        photonView.RPC("rpc_requestRagdoll", PhotonTargets.MasterClient, pid, pos, rot);
    }

    [PunRPC]
    void rpc_requestRagdoll(int pid, Vector3 pos, Quaternion rot) {
        // 플레이어 래그돌 하나 꺼내기
        string rdname = getRagdoll();
        // 플레이어 래그돌 모두에게 활성화 지시
        photonView.RPC("rpc_sendRagdollNotice", PhotonTargets.All, pid, rdname, pos, rot);
        return;
    }

    [PunRPC]
    void rpc_sendRagdollNotice(int pid, string rdname, Vector3 pos, Quaternion rot) {
        // The dead player is found by name, so pid 4 looks up "playerID4".
        GameObject deadPlayer = GameObject.Find("playerID" + pid);
        // 보유 래그돌 중 name과 일치하는 래그돌
        GameObject playerRD = null;
        foreach (var p in aplayerRD) {
            if (p.name == rdname) {
                playerRD = p;
                break;
            }
        }

        // If either object is missing on this client, the notice is ignored.
        if (deadPlayer) {
            if (playerRD) {
                createRagDoll(deadPlayer, playerRD, pos, rot);
            }
        }
    }

    // 활성화 되지 않은 래그돌을 반환해준다.
    string getRagdoll() {
        // Any active ragdoll's lastactive below this start value replaces it; with active ragdolls
        // stamped 5 and 12, the one at 5 is picked.
        float oldestActive = 11111111.0f;
        GameObject selected = null;
        string selectedName = string.Empty;

        foreach (var p in aplayerRD) {
            // The first inactive ragdoll always wins, even after an active one was chosen.
            if (!p.activeSelf) {
                selected = p;
                break;
            }
            else {
                float lastActive = p.GetComponent<RDscript>().lastactive;
                if (lastActive < oldestActive) {
                    oldestActive = lastActive;
                    selected = p;
                }
            }
        }
        selectedName = selected.name;

        // Activating and stamping here means a second request before the notice arrives picks a
        // different ragdoll.
        selected.SetActive(true);
        selected.GetComponent<RDscript>().lastactive = Time.time;

        return selectedName;
    }

    void createRagDoll(GameObject deadPlayer, GameObject playerRD, Vector3 pos, Quaternion rot) {
        // 죽은 사람 땅속에 파묻기
        Vector3 dpos = deadPlayer.transform.position;
        // The player is moved far below the ground rather than deactivated.
        dpos.y = -1000;
        deadPlayer.transform.position = dpos;
        // 래그돌 활성화
        pos.y += 0.3f;
        // This adds to the quaternion's raw x component, not to an Euler angle.
        rot.x += -0.2f;
        playerRD.SetActive(true);
        playerRD.GetComponent<RDscript>().activate(pos, rot);
        // 래그돌 타겟
        GameObject target = playerRD.GetComponent<RDscript>().zombieTarget;

        // 마커 활성화
        // 마커 찾기
        GameObject marker = getMarker(playerRD.name);

        // The marker takes the raised position set above.
        marker.transform.position = pos;
        marker.GetComponent<deadplayer>().activate(target.transform);

        // 내가 죽었을때
        if (deadPlayer == GameManager.instance.player) {
            GameManager.instance.setCameraDieTarget(marker.transform);
            Time.timeScale = 0.4f;
        }
    }
    
    void dd(string msg) {
    }
    
    GameObject getMarker(string rdname) {
        // PlayerRD + id
        foreach (var m in aMarkers) {
            // The number after "playerRD"/"playerXD". Returns null when no marker matches.
            string markerNumber = m.name.Substring(8);
            // For "playerRD3" this gives "3", which matches the marker "playerXD3".
            string ragdollNumber = rdname.Substring(8);
            if (markerNumber == ragdollNumber) {
                return m;
            }
        }
        return null;
    }

    // 맞은 위치도 바꿀껀 아니니까
    // 현재 활성화된 것만 위치를 보냄
    public void sendRagDollPositions(int pid) {
        foreach (var rd in aplayerRD) {
            if (rd.active) {
                // Each active ragdoll is sent in its own RPC to every other client.
                photonView.RPC("rpc_sendRagdollPositions", PhotonTargets.Others, pid, rd.name, rd.transform.position, rd.transform.rotation);
            }
        }
    }

    [PunRPC]
    void rpc_sendRagdollPositions(int pid, string rdname, Vector3 pos, Quaternion rot) {
        foreach (var rd in aplayerRD) {
            if (rd.name == rdname) {
                rd.transform.position = pos;
                rd.transform.rotation = rot;
                // Receivers set the transform directly without calling activate, so lastactive is
                // not updated here.
                rd.SetActive(true);
                break;
            }
        }
    }
}
