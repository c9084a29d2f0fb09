/*
 * While clipping is set, moves this object toward the player's world position; otherwise it eases
 * back to the local position recorded in Start. Both moves run at 5 units per second, and nothing
 * moves until setPlayer is called.
 */
using UnityEngine;

public class wallclip : MonoBehaviour
{

    Transform player;
    bool clipping;

    bool havePlayer;

    Vector3 origlocalpos;

    void Start()
    {
        origlocalpos = transform.localPosition;


    }

    public void setPlayer(Transform theplayer)
    {
        player = theplayer;
        havePlayer = true;
    }

    void Update()
    {
        if (havePlayer)
        {
            if (clipping)
            {
                // MoveTowards limits each frame's step to 5 * deltaTime, so the object never
                // overshoots its target.
                transform.position = Vector3.MoveTowards(transform.position, player.position, 5f * Time.deltaTime);
            }
            else
            {
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, origlocalpos, 5f * Time.deltaTime);
            }
        }
    }

    void OnCollisionEnter(Collision cc)
    {
        // Logs only the first contact point of the collision.
        ContactPoint cp = cc.contacts[0];
        print("collide with " + cc.gameObject.name + " at " + cp.point);
    

    }
	

}
