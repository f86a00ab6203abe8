/*
 * Main play screen. OnLoad links the MapViewController singleton into GameManager, initialises the
 * map view and starts the background music with a fade-in. When the enter transition ends, it
 * marks the game as started and shows the new-player dialog if newPlayerState is "0". Two frames
 * later it checks whether a starter pack offer is still running.
 */
using SYVORIX.UIFrame;
using System;
using UnityEngine;

public class PlayScreen : AY_ScreenView
{
    public Canvas otherCanvas;
    MapViewController mapViewMgr;

    string bgmMusic = "background";

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        mapViewMgr = MonoSingleton<MapViewController>.Instance;

        // The reference is stored on GameManager before InitViewData runs.
        MonoSingleton<GameManager>.Instance.mapViewMgr = mapViewMgr;
        mapViewMgr.InitViewData();

        AudioHelper.PlayResMusicFadein(bgmMusic, string.Empty, true, 0.7f);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        MonoSingleton<GameManager>.Instance.SetGameStart();

        if (MonoSingleton<GameManager>.Instance.newPlayerState == "0")
        {
            AY_ViewManager.main.PopupDialog("NewPlayerDialog", AY_EffectType.None);
        }

        // The starter pack check waits two frames after the enter transition.
        WaitForFramesDo(2, CheckShowStarterPackDialog);
    }

    private void CheckShowStarterPackDialog()
    {
        string endTimeString = MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.starterpackEndTime;
        // An empty or null end time means there is no offer, so no dialog is shown.
        if (string.IsNullOrEmpty(endTimeString))
        {
            return;
        }
        // DateTime.Parse throws on a string it can't parse.
        DateTime time = DateTime.Parse(endTimeString);

        // The dialog opens only while time remains. An end time ten minutes ahead gives 600
        // seconds, which is above 0.
        if ((time - DateTime.Now).TotalSeconds > 0)
        {
            AY_ViewManager.main.PopupDialog("StarterPackDialog", AY_EffectType.None);
            AY_ViewManager.main.GetDialog("StarterPackDialog").onClose.AddListener((detail) =>
            {
                if (detail == 1)
                {//购买成功

                    Component container = mapViewMgr.orderPanel.orderContainer;
                    StarterPackPanel[] panels = container.transform.GetComponentsInChildren<StarterPackPanel>(true);
                    // Searches inactive children too and initialises only the first
                    // StarterPackPanel found.
                    if (panels.Length > 0)
                    {
                        panels[0].Init();
                    }
                }

            });
        }
    }

    private void InitCanvas()
    {
        // Lets this nested canvas use its own sorting order instead of its parent's.
        otherCanvas.overrideSorting = true;
    }
}
