/*
 * Shows one screen at a time. ShowUI activates the UIList entry whose index equals the enum value
 * and deactivates the rest, so UIList order must match the enum order.
 */
using UnityEngine;

public class UI2DManager : SingletonMono<UI2DManager>
{
    public enum UI2D
    {
        MENU,
        ARCADE,
        VERSUS,
        SHOP,
        SELECTMODE
    }


    public GameObject[] UIList;

    public void ShowUI(UI2D ui)
    {
        int n = UIList.Length;
        int uiIndex = (int)ui;

        for (int i = 0; i < n; i++)
        {
            UIList[i].SetActive(i == uiIndex);
        }
    }
}
