/*
 * Drives one soldier entry on the soldier purchase screen: it binds child Text and Image widgets,
 * shows level, stats and stars, and handles the recruit-or-upgrade button. Init must run before
 * Refresh or OnClick, because it caches the role, its save record and the widgets. A saved level
 * of 0 means not yet recruited, levels 1 and 2 can be upgraded, and 3 or more is shown as maxed.
 * After each click, every entry is redrawn through BuyPlayer01.RefreshAll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class playerinfoUI : PanelBase
{
    Text nameText;
    Text lvText;
    Text hpText;
    Text attText;
    Text speedText;
    Text durationText;
    Text costText;
    Image icon;
    /// <summary>
    /// Has five slots, which Init fills in child order from the star container. Refresh walks all
    /// five, so the container is expected to hold exactly five Image children.
    /// </summary>
    Image[] starsObj = new Image[5];

    Role role;
    RoleSave rolesave;

    public void Init(Transform t, Role r)
    {
        transform = t;
        role = r;
        // The save record is fetched once here and then read by Refresh and OnClick each time they
        // run.
        rolesave = GameManager.GetInstance().GetRoleSave(r.id);
        nameText = t.FindChild("Name").GetComponent<Text>();
        lvText = t.FindChild("Lv").GetComponent<Text>();
        hpText = t.FindChild("Hp").GetComponent<Text>();
        attText = t.FindChild("Att").GetComponent<Text>();
        speedText = t.FindChild("Speed").GetComponent<Text>();
        durationText = t.FindChild("Duration").GetComponent<Text>();
        costText = t.FindChild("Button/cost").GetComponent<Text>();
        icon = t.FindChild("Icon").GetComponent<Image>();
        // The icon path is built from the role's gameid; for example, gameid 3 gives
        // uiTex/icon/soldier03.
        icon.sprite = GameManager.GetInstance().GetSprite("uiTex/icon/soldier0" + r.gameid);
        t.FindChild("Button").GetComponent<Button>().onClick.AddListener(OnClick);
        int i = 0;
        foreach (Transform star in transform.FindChild("star"))
        {
            starsObj[i++] = star.GetComponent<Image>();
        }
    }

    public void Refresh()
    {
        // lv is raised to at least 1 only for the stat formulas at the end. The level label and
        // the branch choice use the raw save value, so an unbought soldier shows level 0 but the
        // stats of level 1.
        int lv = rolesave.lv;
        if (lv == 0)
        {
            lv = 1;
        }
        lvText.text = "等级" + rolesave.lv;
        for (int i = 0; i < starsObj.Length; i++)
        {
            // Stars beyond role.star get a dark grey tint with zero alpha, which hides them; for
            // example, 3 stars leave indices 0 to 2 white and hide 3 and 4.
            if (i + 1 > role.star)
            {
                starsObj[i].color = new Color(48.0f / 255.0f, 48.0f / 255.0f, 48.0f / 255.0f, 0);
            }
            else
            {
                starsObj[i].color = Color.white;
            }
        }
        // Moves the star row 14 units left for each visible star after the first, to keep it
        // centred: 1 star gives x 50, and 3 stars give x 22.
        starsObj[0].transform.parent.localPosition = new Vector3(50 - 14 * (role.star - 1), 0);
        // hasBuy stays true except when the role is unbought and is not the next one allowed.
        // Below, it picks between the revealed and the hidden name, icon and button art.
        bool hasBuy = true;
        if (rolesave.lv == 0)
        {
            costText.text = GameManager.GetInstance().GetChsNum(role.buycost);
            if (GameManager.GetInstance().savedata.account.coin < role.buycost)
            {
                costText.color = Color.red;
            }
            else
            {
                costText.color = Color.white;
            }
            // Only the role returned by getNextPlayerID can be recruited, and it gets the full
            // button with its price. Other unbought roles get a hidden button background and
            // children, and the max badge is hidden.
            if (GameManager.GetInstance().getNextPlayerID() == role.id)
            {
                Transform button = transform.FindChild("Button");
                button.GetComponent<Image>().enabled = true;
                foreach (Transform t in button)
                {
                    // The child named choose is never toggled in any branch here.
                    if (t.name != "choose")
                    {
                        t.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                transform.FindChild("max").gameObject.SetActive(false);
                Transform button = transform.FindChild("Button");
                button.GetComponent<Image>().enabled = false;
                foreach (Transform t in button)
                {
                    if (t.name != "choose")
                    {
                        t.gameObject.SetActive(false);
                    }
                }
                hasBuy = false;
            }
            transform.FindChild("Button/buy").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/buyplayer/ui_sbzm_hd");
        }
        else if (lv < 3)
        {
            costText.text = GameManager.GetInstance().GetChsNum(role.buycost);
            if (GameManager.GetInstance().savedata.account.coin < role.buycost)
            {
                costText.color = Color.red;
            }
            else
            {
                costText.color = Color.white;
            }
            // At levels 1 and 2 the same role.buycost is shown as the upgrade price; only the
            // button art differs from the recruit case.
            transform.FindChild("Button/buy").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/buyplayer/ui_sbzm_djss");
        }
        else
        {
            // At level 3 or above, the max badge is shown and the button's background and children
            // are hidden, while hasBuy stays true.
            transform.FindChild("max").gameObject.SetActive(true);
            Transform button = transform.FindChild("Button");
            button.GetComponent<Image>().enabled = false;
            foreach (Transform t in button)
            {
                if (t.name != "choose")
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
        // Resizes the buy graphic to match whichever sprite was just assigned in the branch above.
        transform.FindChild("Button/buy").GetComponent<Image>().SetNativeSize();

        if (hasBuy)
        {
            nameText.text = role.name;
            icon.color = Color.white;
            transform.FindChild("Button/Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/main/ui_zjm_jb");
            transform.FindChild("Button").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/buyplayer/ui_sbzm_gmk");
        }
        else
        {
            nameText.text = "???";
            icon.color = Color.black;
            transform.FindChild("Button/Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/buyplayer/ui_sbzm_jbh");
            transform.FindChild("Button").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/buyplayer/ui_sbzm_gmkh");
        }

        durationText.text = "出现时间" + role.baseduration + "秒";
        // Stats scale linearly with level: basehp 100, lvupvalue 1.5 and lv 2 give 100 * 1.5 * 2 =
        // 300, which is floored to an int.
        hpText.text = "生命" + Mathf.FloorToInt(role.basehp * role.lvupvalue * lv);
        attText.text = "攻击" + Mathf.FloorToInt(role.baseatt * role.lvupvalue * lv);
        speedText.text = "移动速度" + role.basespeed;
    }

    void OnClick()
    {
        // Uses the same three cases as Refresh, reading the raw level: recruit at 0, upgrade below
        // 3, otherwise maxed.
        if (rolesave.lv == 0)
        {
            if (GameManager.GetInstance().getNextPlayerID() == role.id)
            {
                // Coin is deducted before BuyPlayer is called. On a shortfall nothing is spent,
                // and the notice shows the missing amount along with the shop's coin action; for
                // example, cost 500 with 320 coins gives need 180.
                if (GameManager.GetInstance().savedata.account.coin >= role.buycost)
                {
                    GameManager.GetInstance().MinusCoin(role.buycost);
                    GameManager.GetInstance().BuyPlayer(role.id);
                    UIControl.GetInstance().Notice01("招募成功", true);
                    SoundManager.GetInstance().playSound("buysuccess");
                }
                else
                {
                    int need = role.buycost - GameManager.GetInstance().savedata.account.coin;
                    NoticeUI.GetInstance().Refresh(
                        ShopUI.GetInstance().GetNoticeWord(PayType.Coin, need)
                        + "\n(还需要" + need + "金币)",
                        ShopUI.GetInstance().GetTargetAct(PayType.Coin, need));
                }
            }
            else
            {
                UIControl.GetInstance().Notice01("士兵未解锁", false);
            }
        }
        else if (rolesave.lv < 3)
        {
            // An upgrade uses the same cost check, deduction order and shortfall notice as
            // recruiting.
            if (GameManager.GetInstance().savedata.account.coin >= role.buycost)
            {
                GameManager.GetInstance().MinusCoin(role.buycost);
                GameManager.GetInstance().UpdatePlayer(role.id);
                UIControl.GetInstance().Notice01("升级成功", true);
                SoundManager.GetInstance().playSound("buysuccess");
            }
            else
            {
                int need = role.buycost - GameManager.GetInstance().savedata.account.coin;
                NoticeUI.GetInstance().Refresh(
                    ShopUI.GetInstance().GetNoticeWord(PayType.Coin, need)
                    + "\n(还需要" + need + "金币)",
                    ShopUI.GetInstance().GetTargetAct(PayType.Coin, need));
            }
        }
        else
        {
            UIControl.GetInstance().Notice01("士兵已满级", false);
        }
        // Runs after every branch, including refused or unaffordable clicks.
        BuyPlayer01.GetInstance().RefreshAll();
    }
}
