/*
 * Runs the game's startup in Awake as a chain of callbacks and reports progress through
 * IsLoadingDone. Each initializer takes a continuation, so a later system starts only after the
 * one before it calls back. InitDataHat sorts the hat sprites loaded from Resources into front and
 * rear lists whenever it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoaderManager : Singleton<LoaderManager>
{
    /// <summary>
    /// Becomes true inside the DialogManager callback, right after the second InitMissionConfig
    /// call is started and without waiting for its callback.
    /// </summary>
    private bool isLoadingDone;

    public bool IsLoadingDone
    {
        get
        {
            return isLoadingDone;
        }
    }

    [SerializeField] private Sprite[] dataHat;
    [SerializeField] private List<Sprite> hatFronts = new List<Sprite>();
    [SerializeField] private List<Sprite> hatRears = new List<Sprite>();

    public List<Sprite> HatFronts
    {
        get
        {
            return hatFronts;
        }
    }

    public List<Sprite> HatRears
    {
        get
        {
            return hatRears;
        }
    }

    void Awake()
    {
        isLoadingDone = false;

        MissionConfig missionConfig = GetComponent<MissionConfig>();
        MissionDataManager missionDataManager = GetComponent<MissionDataManager>();
        // The order matters: mission config, then mission data, then views, then dialogs, then
        // in-game data, the mission target UI, boosts and daily missions. Each step waits for the
        // previous callback.
        missionConfig.InitMissionInfoConfig(() =>
        {
            MissionDataManager missionDataSt = MissionDataManager.Instance;
            // A missing MissionDataManager singleton is only logged; the chain goes on with the
            // component taken from this object.
            if (missionDataSt == null)
            {
                LoggerUtils.LogError("Ko tim thay mision");
            }

            missionDataManager.InitMissionInfoData(()=> {

                ViewManager.Instance.Init(() =>
                {
                    Singleton<DialogManager>.Instance.Init(() =>
                    {

                        DataInGame.Instance.Init();                       

                        Singleton<MissionTargetManager>.Instance.ShowIconMission();
                        Singleton<MissionTargetManager>.Instance.ShowMissionTarget();

                        BoostControl.Instance.Init();
                        // Second round: the mission config, then the mission data, then
                        // MissionManager.Init with ResetDay as its completion callback.
                        missionConfig.InitMissionConfig(() => missionDataManager.InitData(() =>
                            MissionManager.Instance.Init(MissionManager.Instance.ResetDay)));
                        isLoadingDone = true;
                    });
                });
            });
            
        });
    }

    /// <summary>
    /// Clears both lists and reloads every sprite under Resources/Hat/Monster, sorting each by the
    /// last two characters of its name. Names ending "nt" go to fronts, names ending "ar" go to
    /// rears, and all others are dropped. Example: "hat_front" gives "nt".
    /// </summary>
    public void InitDataHat()
    {
        hatFronts.Clear();
        hatRears.Clear();

        dataHat = Resources.LoadAll<Sprite>("Hat/Monster");
        for (int i = 0; i < dataHat.Length; i++)
        {
            // A name shorter than two characters makes suffixStart negative, and Substring throws.
            int suffixStart = dataHat[i].name.Length - 2;
            string key = dataHat[i].name.Substring(suffixStart);
            if (key == "nt")
            {
                hatFronts.Add(dataHat[i]);
            }
            else if (key == "ar")
            {
                hatRears.Add(dataHat[i]);
            }
        }
    }
}
