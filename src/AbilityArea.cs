/*
 * Tracks, in one static map shared by every instance, which trigger areas the locally owned player
 * is inside for each ability. Static events fire when an ability's area count goes from zero to
 * one or back to zero. OnTriggerEnter adds this area to its ability's list, and OnTriggerExit and
 * OnDestroy remove it. HasAbility reads the count, so overlapping areas of one ability give a
 * single gain event and a single loss event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbilityArea : MonoBehaviour
{
    public enum Ability { Fire, }

    public Ability AbilityProvided;
    public static event Action<Ability> AbilityGained;
    public static event Action<Ability> AbilityLost;
    public static Dictionary<Ability, List<AbilityArea>> AreasWithin = new Dictionary<Ability, List<AbilityArea>>();

    public static bool HasAbility(Ability a)
    {
        // Checking ContainsKey first avoids indexing a missing key, which would throw
        // KeyNotFoundException.
        return AreasWithin.ContainsKey(a) && AreasWithin[a].Count > 0;
    }

    void OnDestroy()
    {
        // An area destroyed while the player is inside it is still removed. It raises AbilityLost
        // if it was the last one, so the ability does not linger.
        if (AreasWithin.ContainsKey(AbilityProvided) && AreasWithin[AbilityProvided].Contains(this))
        {
          AreasWithin[AbilityProvided].Remove(this);
          if (AreasWithin[AbilityProvided].Count == 0 && AbilityLost != null)
          {
            AbilityLost(AbilityProvided);
          }
        }
    }

    public void OnTriggerEnter(Collider c)
    {
        if (isMe(c.gameObject))
        {
            if (!AreasWithin.ContainsKey(AbilityProvided))
            {
                AreasWithin[AbilityProvided] = new List<AbilityArea>();
            }
            if (!AreasWithin[AbilityProvided].Contains(this))
            {
                AreasWithin[AbilityProvided].Add(this);
            }
            // This fires only when the list holds exactly one area after adding. With two
            // overlapping Fire areas, entering the second makes the count 2, so nothing is raised.
            if (AreasWithin[AbilityProvided].Count == 1 && AbilityGained != null)
            {
                AbilityGained(AbilityProvided);
            }
        }
    }
    public void OnTriggerExit(Collider c)
    {
        if (isMe(c.gameObject))
        {
            if (AreasWithin[AbilityProvided].Contains(this))
            {
                AreasWithin[AbilityProvided].Remove(this);
            }
            if (AreasWithin[AbilityProvided].Count == 0 && AbilityLost != null)
            {
                AbilityLost(AbilityProvided);
            }
        }
    }

    private bool isMe(GameObject obj)
    {
        // Only the local client's own Player-tagged object counts. Remote copies, whose PhotonView
        // isMine is false, are ignored.
        return obj.GetComponent<PhotonView>() != null && obj.GetComponent<PhotonView>().isMine && obj.tag == "Player";
    }
}
