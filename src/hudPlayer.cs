/*
 * Shows the HUD player model's idle or weapon-hold animation and makes visible only the hand item
 * whose GameObject name matches the chosen hand group. setHoldItem hides every item and idles for
 * an empty group. Otherwise it shows the matching item and plays the rifle-hold clip when the
 * group starts with "hand-gun". lastHandGroup makes repeated calls with an unchanged group do
 * nothing.
 */
using UnityEngine;


public class hudPlayer : MonoBehaviour
{
  public Transform playerModel;
  public Transform topSpineBone;

  public GameObject[] handItems;

  public AnimationClip idleAnimation;
  public AnimationClip holdRifleDownAnimation;

  private Animation playerAnimations;

  private string currentHandGroup = string.Empty;
  /// <summary>
  /// Starts unequal to the empty current group so that Awake's setHoldItem(string.Empty) call is
  /// not skipped.
  /// </summary>
  private string lastHandGroup = "x";

  void Awake ()
  {
    playerAnimations = playerModel.GetComponent<Animation>();

    playerAnimations[idleAnimation.name].speed = .5f;
    playerAnimations[idleAnimation.name].wrapMode = WrapMode.Loop;

    playerAnimations[holdRifleDownAnimation.name].wrapMode = WrapMode.Loop;
    // A higher layer plus the spine bone as mixing transform lets the hold pose override only that
    // bone's hierarchy over the looping idle.
    playerAnimations[holdRifleDownAnimation.name].layer = 2;
    playerAnimations[holdRifleDownAnimation.name].AddMixingTransform(topSpineBone);

    setHoldItem(string.Empty);
    playIdle();
  }


  public void playIdle()
  {
    playerAnimations.CrossFade(idleAnimation.name);
  }


  public void playHoldWeapon()
  {
    playerAnimations.CrossFade(holdRifleDownAnimation.name);
  }

  public void showHudPlayer()
  {
    // Clearing the remembered group forces setHoldItem to reapply the current group even though it
    // is unchanged.
    lastHandGroup = string.Empty;
    setHoldItem(currentHandGroup);
  }


  public void setHoldItem (string handgroup)
  {
    currentHandGroup = handgroup;

    if (currentHandGroup != lastHandGroup)
    {
      if (currentHandGroup == string.Empty)
      {
        playerAnimations.Stop(holdRifleDownAnimation.name);
        foreach (GameObject handitem in handItems)
        {
          handitem.GetComponent<Renderer>().enabled = false;
        }
        playIdle();
      }
      else
      {
        foreach (GameObject handitem in handItems)
        {
          if (handitem.name == currentHandGroup)
          {
            handitem.GetComponent<Renderer>().enabled = true;
          }
          else
          {
            handitem.GetComponent<Renderer>().enabled = false;
          }
        }

        if (currentHandGroup.StartsWith("hand-gun"))
        {
          playHoldWeapon();
        }
        else
        {
          playerAnimations.Stop(holdRifleDownAnimation.name);
        }
      }

      lastHandGroup = currentHandGroup;
    }

  }

  void dd (string msg)
  {
  }

}
