/*
 * Calls SetVolume2Animated with 1 on pick-up and 0 on drop, when an AudioManager instance exists.
 */
using UnityEngine;

public class ItemBook : Item
{
    protected override void OnPickUp()
    {
        AudioManager.instance?.SetVolume2Animated(1);
    }

    protected override void OnDropDown()
    {
        AudioManager.instance?.SetVolume2Animated(0);
    }
}
