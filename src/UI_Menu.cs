/*
 * Base for menu panels: each one has a MenuType, optional title texts, and a Closing event that
 * ClosingBegin raises with the menu itself; OnRegister is an empty hook that subclasses override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Menu : MonoBehaviour
{
	public enum MenuType
	{
        None,
        Inventory,
        PlayerHUD,
        Pause,
        Crafting,
        ShopInGame,
        Loading,
        Death,
	}
    public MenuType Type;

    public event Action<UI_Menu> Closing;

    public UnityEngine.UI.Text Title;
    public UnityEngine.UI.Text Subtitle;
    public UnityEngine.UI.Text Description;

    public void ClosingBegin()
    {
        if(Closing != null)
        {
            Closing(this);
        }
    }

    public virtual void OnRegister()
    {

    }
}
