/*
 * Loading screen whose first registered instance becomes I; it shows a random tip each time it is
 * enabled.
 */
using System;
using UnityEngine;

public class UI_Loading : UI_Menu
{
    public string[] Tips;

    public static UI_Loading I { get; private set; }
    void OnDestroy()
    {
        I = null;
    }
    public override void OnRegister()
    {
        if(I == null)
            I = this;

        base.OnRegister();
    }

    void OnEnable()
    {
        // Tips needs at least one entry, because Range's upper bound is exclusive.
        Description.text = Tips[UnityEngine.Random.Range(0, Tips.Length)];
    }
}
