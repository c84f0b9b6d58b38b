/*
 * Boots the game scene, then drives it each frame. Awake frees unused assets and starts the GSDK
 * and pay modules once per process, guarded by the static StartMenu.hasInitGsdk flag. It then sets
 * up the UI, camera and game managers, records the daily login and picks the first screen or
 * tutorial step from the saved account. Update runs a cycle of roughly two seconds that saves
 * coins and checks the tutorial and hero prompts, calls GameLogic every frame to spawn units, and
 * purges assets every half hour. GameManager's save data and counters are the state all of these
 * share.
 */
using UnityEngine;

public class GameApplication : MonoBehaviour {
    /// <summary>
    /// Real seconds at the last purge; starting at 0 makes the first purge run about 30 minutes
    /// after launch.
    /// </summary>
    private int cleartimerecord = 0;//清理内存记录时间
    /// <summary>
    /// Balance at the last save, compared every cycle so SaveCoin runs only when the coin count
    /// changed.
    /// </summary>
    private int lastcoinsave = 0;//最后金币保存数
    private float timecounting = 0f;

    void Awake() {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (!StartMenu.hasInitGsdk) {
            StartMenu.hasInitGsdk = true;
            GSDKUnityLib.GSDK.Instance.Initialize(null);
            GSDKpay.GetInstance().Init();
            Debug.Log("GSDKChannelName " + GSDKUnityLib.GSDK.Instance.GSDKChannelName);
        }
        //禁止休眠
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //regist
        UIControl.GetInstance().Init(GameObject.Find("UI").transform);
        CameraManager.GetInstance().Init(this.transform);
        GameManager.GetInstance().Init();
        // Seeded from the current balance so the first cycle does not save an unchanged amount.
        lastcoinsave = GameManager.GetInstance().savedata.account.coin;
        //登录时间
        System.DateTime logindate;
        // An empty or malformed stored date fails to parse and counts as a first open; otherwise
        // only the calendar day is compared, so two opens hours apart on one day update nothing.
        bool parsed = System.DateTime.TryParse(GameManager.GetInstance().savedata.account.logindate, out logindate);
        bool isFirstOpen = false;
        if (!parsed) {
            isFirstOpen = true;
        } // 是否第一天打开游戏 表示签到
        else if (System.DateTime.Now.Date != logindate.Date) {
            isFirstOpen = true;
        }
        if (isFirstOpen) {
            GameManager.GetInstance().UpdateLoginTime();
        }//保存日期
        // A nickname of "0" marks an unnamed account; guiding keeps the hero prompt in Update from
        // firing, and checkingguide02 lets Update raise tutorial 02 later.
        if (GameManager.GetInstance().savedata.account.nickname  == "0") { // 未设定名称
            GameManager.GetInstance().guiding = true;
            NamePanel.GetInstance().Show(true);
            UIControl.GetInstance().changeUI(NamePanel.GetInstance().transform.FindChild("1").gameObject);
            GameManager.GetInstance().checkingguide02 = true;
        }
        else {
            //界面控制
            UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
            // Guide below 1 starts tutorial 01; otherwise, while hero 1 is still level 0, tutorial
            // 02 opens at once from tower 50 upward, or is left for Update to raise.
            if (GameManager.GetInstance().savedata.account.guide < 1) {
                UIControl.GetInstance().InitGuide01();
                GameManager.GetInstance().checkingguide02 = true;
            }//新手引导01: 指引操作
            else if (GameManager.GetInstance().GetHeroSave(1).lv == 0) {
                if (GameManager.GetInstance().towernum >= 50) {
                    UIControl.GetInstance().InitGuide02();
                }
                else {
                    GameManager.GetInstance().checkingguide02 = true;
                }
            }
        }

        UIControl.GetInstance().RefreshAllRed();
    }

    void Start() {
        AccountUI.GetInstance().Refresh();
    }


    void Update() {
        timecounting += Time.deltaTime;
        // The counter is zeroed rather than reduced, so a cycle lasts a little over two seconds at
        // any frame rate.
        if (timecounting > 2f) {
            if (lastcoinsave != GameManager.GetInstance().savedata.account.coin) {
                GameManager.GetInstance().SaveCoin(); //保存金币
                lastcoinsave = GameManager.GetInstance().savedata.account.coin;
            }
            timecounting = 0f;
            // Tutorial 02 needs tower 48 or higher, 60 seconds past towertimecounting and hero 1
            // still at level 0.
            if (GameManager.GetInstance().checkingguide02) { // 如果满足新手引导02条件    tower层数  hero不上场  且无提示
                if(GameManager.GetInstance().towernum >= 48 && Time.realtimeSinceStartup - GameManager.GetInstance().towertimecounting >= 60f &&
                    GameManager.GetInstance().GetHeroSave(1).lv == 0) {
                    UIControl.GetInstance().InitGuide02();
                }
            }
            // 无平拍,满足大于50层,60秒渡过,有选择英雄，      
            if (GameManager.GetInstance().towernum > 50 && !GameManager.GetInstance().guiding &&
                Time.realtimeSinceStartup - GameManager.GetInstance().towertimecounting >= 60f &&
                UIControl.NowShowControlUITV != null &&
                UIControl.NowShowControlUITV.transform == UIControl.GetInstance().transform.FindChild("buttons")) {
                // Reached only on the main button screen, with no guide running, tower above 50
                // and 60 seconds passed. With no TreeMan units, the special screen opens when the
                // next hero id is 0 or SendHeroUI.Refresh returns false for it.
                if (GameManager.GetInstance().TreeManCount == 0) {
                    int towerhero = GameManager.GetInstance().getNextBuyHeroID();
                    if (towerhero != 0) {
                        if (!SendHeroUI.GetInstance().Refresh(towerhero)) { // 没有选择英雄
                            // 显示选择英雄UI
                            UIControl.GetInstance().OpenSpecial();
                        }
                    } else {
                        // 显示选择英雄UI
                        UIControl.GetInstance().OpenSpecial();
                    }
                }
                // Restarts the minute whether or not a prompt was shown; the value is truncated to
                // whole seconds.
                GameManager.GetInstance().towertimecounting = (int)Time.realtimeSinceStartup;
            }
        }
       GameLogic();
        // 清理时间
        if (Time.realtimeSinceStartup - cleartimerecord >= 1800f) {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            cleartimerecord = (int)Time.realtimeSinceStartup;
        }

    }

    // 退出游戏
    private void QuitGame() {
        Debug.Log("退出游戏");
        Application.Quit();
    }

    // 游戏内逻辑 士兵和英雄
    private void GameLogic() {
        //创建player  turn生成人尽计数器 psaveid
        if (GameManager.GetInstance().playerList.Count < 60) {
            // The cap of 60 is checked once before the loop, not per spawn, so one frame can spawn
            // for every ready entry; only entries above level 0 gain time.
            foreach (playerAuto auto in GameManager.GetInstance().playerautoList) {
                if (auto.rolesave.lv > 0) {
                    auto.timecounting += Time.deltaTime;
                    if (auto.timecounting >= auto.role.baseduration) {
                        GameObject playerprefab = Resources.Load("player0" + auto.role.gameid) as GameObject;
                        if (playerprefab) {
                            GameObject playerobj = GameObject.Instantiate(playerprefab, GameManager.GetInstance().initPlayerPos, new Quaternion()) as GameObject;
                            Player player = playerobj.GetComponent<Player>();
                            player.Init(auto.role, auto.rolesave);
                        }
                        else {
                            Debug.LogError("没有士兵");
                        }
                        // Resets even when the prefab is missing, and time past the threshold is
                        // dropped: with baseduration 3 and 0.02-second frames a soldier appears
                        // every 3.0 to 3.02 seconds.
                        auto.timecounting = 0f;
                    }
                }
            }
        }
        //创建hero turn生成人尽计数器 psaveid
        if (GameManager.GetInstance().heroList.Count < 10) {
            // Heroes use a cap of 10 and a duration from SkillTotal.GetFinalDuration, recomputed
            // every frame so a changed result applies to the running timer.
            foreach (heroAuto auto in GameManager.GetInstance().heroautoList) {
                if (auto.herosave.lv > 0) {
                    auto.timecounting += Time.deltaTime;
                    float duration = SkillTotal.GetInstance().GetFinalDuration(auto.hero.id, auto.hero.baseduration);
                    if (auto.timecounting >= duration) {
                        // Prefab names are built from the save id, so id 2 loads "hero02".
                        GameObject playerprefab = Resources.Load("hero0"+ auto.herosave.id) as GameObject;
                        if (playerprefab) {
                            GameObject playerobj = GameObject.Instantiate(playerprefab, GameManager.GetInstance().initPlayerPos, new Quaternion()) as GameObject;
                            Player player = playerobj.GetComponent<Player>();
                            player.Init(auto.hero, auto.herosave);
                        }
                        else {
                            Debug.LogError("没有英雄");
                        }
                        auto.timecounting = 0f;
                    }
                }
            }
        }
    }



}
