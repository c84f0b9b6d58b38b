/*
 * Drives one hero entry in the recruit list. Init caches the text and image components under the
 * given Transform, fills in the fixed text and icon, and wires the button to OnClick. Refresh
 * redraws the level, stars, price, lock state and stats, combining the base values with the
 * per-hero bonuses that SkillTotal holds. OnClick spends diamonds to recruit an unlocked hero at
 * level 0 or to level one up while below 5, and after every click asks BuyPlayer02 to refresh all
 * entries. The same buycost is charged for recruiting and for each upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class heroinfoUI : PanelBase {
    private Text nameText;
    private Text lvText;
    private Text hpText;
    private Text attText;
    private Text speedText;
    private Text durationText;
    private Text costText;
    private Image icon;
    Hero role;
    HeroSave rolesave;
    /// <summary>
    /// There are five slots; Init fills them in order from the children of the star node.
    /// </summary>
    private Image[] starsObj = new Image[5];
    public void Init(Transform t, Hero r) {
        transform = t;
        role = r;
        rolesave = GameManager.GetInstance().GetHeroSave(r.id);
        nameText = t.FindChild("Name").GetComponent<Text>();
        nameText.text = r.name;
        lvText = t.FindChild("Lv").GetComponent<Text>();
        hpText = t.FindChild("Hp").GetComponent<Text>();
        attText = t.FindChild("Att").GetComponent<Text>();
        speedText = t.FindChild("Speed").GetComponent<Text>();
        durationText = t.FindChild("Duration").GetComponent<Text>();
        costText = t.FindChild("Button/cost").GetComponent<Text>();
        icon = t.FindChild("Icon").GetComponent<Image>();
        icon.sprite = GameManager.GetInstance().GetSprite("uiTex/icon/hero0" + role.id);
        icon.SetNativeSize();
        t.FindChild("Button").GetComponent<Button>().onClick.AddListener(OnClick);

        t.FindChild("Des").GetComponent<Text>().text = role.des;
        t.FindChild("Skill").GetComponent<Text>().text = "<color=#FED100>天赋技能:</color><color=#00B3FE>\n" + role.skilldes + "</color>";
        int index = 0;
        foreach (Transform star in transform.FindChild("star")) {
            starsObj[index++] = star.GetComponent<Image>();
        }
    }
    /// <summary>
    /// Init must run first, because this reads the cached components and rolesave.
    /// </summary>
    public void Refresh() {
        // Level 0 means the hero is not recruited yet; for the stat numbers it counts as level 1,
        // so life and attack don't show as zero.
        int lv = rolesave.lv;
        if (lv == 0) {
            lv = 1;
        }
        lvText.text = "等级" + rolesave.lv;
        for (int i = 0; i < starsObj.Length; i++) {
            // Slots up to the hero's star count are drawn white, and the rest are fully
            // transparent.
            if (i + 1 <= role.star) {
                starsObj[i].color = Color.white;
            } else {
                starsObj[i].color = new Color(48 / 255f, 48 / 255f, 48 / 255f, 0);
            }
        }
        // The star row moves left by 14 for each star past the first; for example, 3 stars give x
        // = 50 - 28 = 22.
        starsObj[0].transform.parent.localPosition = new Vector3(50 - 14 * (role.star - 1), 0);
        bool noticeshow = true;
        if (rolesave.lv == 0) {

            costText.text = GameManager.GetInstance().GetChsNum(role.buycost);
            if (GameManager.GetInstance().savedata.account.diamond < role.buycost) {
                costText.color = Color.red;
            } else {
                costText.color = Color.white;
            }
            // Recruiting opens once the account's tower count reaches unlocktower or the save's
            // unlock flag is 1; otherwise the button is hidden and noticeshow is false, so the
            // lock text names the tower to clear.
            if (GameManager.GetInstance().savedata.account.towernum >= role.unlocktower || rolesave.unlock == 1) {
                Transform button = transform.FindChild("Button");
                button.GetComponent<Image>().enabled = true;
                foreach (Transform bc in button) {
                    if (bc.name != "choose") {
                        bc.gameObject.SetActive(true);
                    }
                }
            } else {
                transform.FindChild("max").gameObject.SetActive(false);
                noticeshow = false;
                Transform button = transform.FindChild("Button");
                button.GetComponent<Image>().enabled = false;
                foreach (Transform bc in button) {
                    if (bc.name != "choose") {
                        bc.gameObject.SetActive(false);
                    }
                }
            }
        } else if (rolesave.lv < 5) {

            // For levels 1 to 4 the same price is shown, and the buy image changes to the upgrade
            // sprite.
            costText.text = GameManager.GetInstance().GetChsNum(role.buycost);
            if (GameManager.GetInstance().savedata.account.diamond < role.buycost) {
                costText.color = Color.red;
            } else {
                costText.color = Color.white;
            }
            transform.FindChild("Button/buy").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite( "uiTex/buyplayer/ui_sbzm_djss");
            Transform button = transform.FindChild("Button");
            button.GetComponent<Image>().enabled = true;
            foreach (Transform bc in button) {
                if (bc.name != "choose") {
                    bc.gameObject.SetActive(true);
                }
            }
        } else {
            // At level 5 or above, the max marker is shown and the button is hidden.
            transform.FindChild("max").gameObject.SetActive(true);

            Transform button = transform.FindChild("Button");
            button.GetComponent<Image>().enabled = false;
            foreach (Transform bc in button) {
                if (bc.name != "choose") {
                    bc.gameObject.SetActive(false);
                }
            }

        }

        // This resize runs after every branch, so it also fits the upgrade sprite that may have
        // just been swapped in.
        transform.FindChild("Button/buy").GetComponent<Image>().SetNativeSize();


        if (noticeshow) {
            transform.FindChild("locktext").GetComponent<Text>().text = string.Empty;
        } else {
            transform.FindChild("locktext").GetComponent<Text>().text ="通过第"+role.unlocktower+"层解锁";
        }



        durationText.color = Color.white;
        // Cyan text means a bonus changed the value, and white means the base value.
        float duration = role.baseduration;
        if (SkillTotal.GetInstance().durationDic.ContainsKey(role.id)) {
                durationText.color = new Color(43 / 255f, 1, 1);
            // The bonus is a percentage cut; for example, a base of 10 s with 20 gives 10 × 0.8 =
            // 8 s.
            duration *= (1 - SkillTotal.GetInstance().durationDic[role.id] * 0.01f);
        }
        durationText.text = "出现时间" + duration + "秒";


        hpText.color = Color.white;
        
        // For example, basehp 100, lvupvalue 1.2 and level 3 give 360. A 50 percent equipment
        // bonus makes that 540, and superborn then doubles it to 1080.
        int hp = Mathf.FloorToInt(role.basehp * role.lvupvalue* lv);
        if (SkillTotal.GetInstance().herohpDic.ContainsKey(role.id)) {
            hpText.color = new Color(43 / 255f, 1, 1);
           int equiphp= SkillTotal.GetInstance().herohpDic[role.id];
            hp = Mathf.FloorToInt(hp * (1 + equiphp * 0.01f));
        }
        if (SkillTotal.GetInstance().herosuperbornDic.ContainsKey(role.id)) {
            hpText.color = new Color(43 / 255f, 1, 1);
            hp *= 2;
        }
        hpText.text = "生命" + hp;


        // Attack follows the same order as life: level scaling, then the percentage bonus, then
        // doubling for superborn.
        int att = Mathf.FloorToInt(role.baseatt * role.lvupvalue* lv);
        attText.color = Color.white;
        if (SkillTotal.GetInstance().heroattDic.ContainsKey(role.id)) {
            attText.color = new Color(43 / 255f, 1, 1);
            int equipatt = SkillTotal.GetInstance().heroattDic[role.id];
            att = Mathf.FloorToInt(att * (1 + equipatt * 0.01f));
        }
        if (SkillTotal.GetInstance().herosuperbornDic.ContainsKey(role.id)) {
            attText.color = new Color(43 / 255f, 1, 1);
            att *= 2;
        }
        attText.text = "攻击" + att;

        // Speed gets no level or equipment scaling; only superborn doubles it.
        float speed = role.basespeed;
        if (SkillTotal.GetInstance().herosuperbornDic.ContainsKey(role.id)) {
            speedText.color = new Color(43 / 255f, 1, 1);
            speed *= 2;
        } else {
            speedText.color = Color.white;
        }
        speedText.text = "移动速度" + speed;
    }

    /// <summary>
    /// The branches follow Refresh's states: recruit at level 0 if unlocked, upgrade while below
    /// level 5, and otherwise report that the hero is at max level.
    /// </summary>
    void OnClick() {
        if (rolesave.lv == 0) {
            if (GameManager.GetInstance().savedata.account.towernum >= role.unlocktower || rolesave.unlock == 1) {
                if (GameManager.GetInstance().savedata.account.diamond >= role.buycost) {
                    GameManager.GetInstance().MinusDiamond(role.buycost);
                    GameManager.GetInstance().BuyHero(role.id);
                    SkillTotal.GetInstance().Refresh();
                    UIControl.GetInstance().Notice01("招募成功" , true);
                    SoundManager.GetInstance().playSound("buysuccess");
                } else {
                    // For example, a price of 300 with 120 diamonds shows 180 missing; ShopUI
                    // supplies the message and the follow-up action for that amount.
                    int cost = role.buycost - GameManager.GetInstance().savedata.account.diamond;
                    NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(PayType.Diamond , cost)+"\n(还需要"+cost+"钻石)" , ShopUI.GetInstance().GetTargetAct(PayType.Diamond , cost));
                }
            } else {
                UIControl.GetInstance().Notice01("英雄未解锁", false);
            }
        } else if (rolesave.lv < 5) {
            if (GameManager.GetInstance().savedata.account.diamond >= role.buycost) {
                GameManager.GetInstance().MinusDiamond(role.buycost);
                GameManager.GetInstance().UpdateHero(role.id);
                UIControl.GetInstance().Notice01("升级成功" , true);
                SoundManager.GetInstance().playSound("buysuccess");
            } else {
                int cost = role.buycost - GameManager.GetInstance().savedata.account.diamond;
                NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(PayType.Diamond , cost)+"\n(还需要"+cost+"钻石)" , ShopUI.GetInstance().GetTargetAct(PayType.Diamond , cost));
            }
        } else {
            UIControl.GetInstance().Notice01("英雄已满级" , false);
        }
        // This runs after every click, including failed or rejected ones.
        BuyPlayer02.GetInstance().RefreshAll();
    }
}
