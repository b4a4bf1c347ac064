/*
 * Each press of the Reload input toggles the HUD and all listed objects together on or off.
 */
using UnityEngine;

public class PerformanceTester : MonoBehaviour
{
    public GameObject[] objects;
    private bool isActive;

    void Update()
    {
        if (InputMapper.GetKeyDown("Reload"))
        {
            // isActive starts false, so the first press turns everything on.
            isActive = !isActive;
            if (HUDCtrl.theInstance != null) HUDCtrl.theInstance.gameObject.SetActive(isActive);
            foreach (GameObject obj in objects)
                if (obj != null) obj.SetActive(isActive);
        }
    }
}
