/*
 * Builds and drives one equipment entry in a list. Init binds the given Transform and equipment
 * data, fills in the name, price, pay-type sprite, icon and frame, and wires the button to
 * OnClick. OnClick buys the item with coin or diamond while it is not owned, then recalculates
 * skill totals, redraws this entry through Refresh and updates the equipment panel's totals.
 * Refresh switches the entry between a buyable layout and an owned layout. The cached save record
 * is the shared state: null or level 0 counts as not owned, and a purchase replaces it with the
 * record that BuyEquip returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class equipinfoUI : PanelBase {
    EquipInfo info;
    /// <summary>
    /// Save record for this equipment, looked up in Init and replaced after a purchase; null or lv
    /// 0 is treated as not owned everywhere in this class.
    /// </summary>
    EquipSave save;
    /// <summary>
    /// Owned marker; Refresh shows it only in the owned layout.
    /// </summary>
    GameObject have;
    public void Init(Transform t, EquipInfo e) {
        transform = t;
        info = e;
        save = GameManager.GetInstance().GetEquipSave(e.id);
        t.FindChild("Name").GetComponent<Text>().text = info.name + string.Empty;
        t.FindChild("Button/Image").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite( "uiTex/main/" + GameManager.GetInstance().GetPayTypeSprite(e.paytype));
        t.FindChild("Button/cost").GetComponent<Text>().text = GameManager.GetInstance().GetChsNum(info.cost);
        t.FindChild("Icon").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/equip/icon/equip" + info.icon);
        have = t.FindChild("have").gameObject;
        // An item tied to one hero gets its own frame and name plate, plus a tag with that hero's
        // name; the tag is added to the description only while the item has no save record.
        if (e.targetHero != 0) {

            transform.FindChild("di").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/equip/ui_zbwp_zbk" + 4);
            var namedi = transform.FindChild("namedi").GetComponent<Image>();
            namedi.sprite = GameManager.GetInstance().GetSprite("uiTex/equip/ui_zbwp_yxmpk");
            namedi.SetNativeSize();
            Hero he = GameManager.GetInstance().GetHero(info.targetHero);
            transform.FindChild("des").GetComponent<Text>().text = info.des + (save == null ? "<color=#B50A14>(" + he.name + "专属)</color>" : string.Empty);
            transform.FindChild("target").GetComponent<Text>().text =  "("+he.name + "专属)";
        } else {
            var namedi = transform.FindChild("namedi").GetComponent<Image>();
            namedi.sprite = GameManager.GetInstance().GetSprite("uiTex/equip/ui_zbwp_sbmpk");
            namedi.SetNativeSize();
            transform.FindChild("des").GetComponent<Text>().text = info.des;
            transform.FindChild("di").GetComponent<Image>().sprite = GameManager.GetInstance().GetSprite("uiTex/equip/ui_zbwp_zbk" + info.star);
        }
        t.FindChild("Button").GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick() {
        // Only unowned items react; clicking an owned item does nothing.
        if (save == null || save.lv == 0) {
            switch (info.paytype) {
                case PayType.Coin:
                    if (GameManager.GetInstance().savedata.account.coin >= info.cost) {
                        GameManager.GetInstance().MinusCoin(info.cost);
                        // The save has to be reassigned before Refresh runs, otherwise Refresh
                        // still sees the item as unowned and keeps the buy button.
                        save = GameManager.GetInstance().BuyEquip(info.id);
                        SkillTotal.GetInstance().Refresh();
                        Refresh();
                        UIControl.GetInstance().Notice01("购买成功", true);
                        SoundManager.GetInstance().playSound("buysuccess");
                        EquipUI.GetInstance().RefreshTotal();
                    } else {
                        // The shortfall is shown to the player; for example, a cost of 500 with
                        // 320 coin shows 180 still needed.
                        int cost = info.cost - GameManager.GetInstance().savedata.account.coin;
                        NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(info.paytype , cost)+"\n(还需要"+cost+"金币)" , ShopUI.GetInstance().GetTargetAct(info.paytype , cost));
                    }
                    break;
                case PayType.Diamond:
                    if (GameManager.GetInstance().savedata.account.diamond >= info.cost) {
                        GameManager.GetInstance().MinusDiamond(info.cost);
                        save = GameManager.GetInstance().BuyEquip(info.id);
                        SkillTotal.GetInstance().Refresh();
                        Refresh();
                        UIControl.GetInstance().Notice01("购买成功", true);
                    SoundManager.GetInstance().playSound("buysuccess");
                        EquipUI.GetInstance().RefreshTotal();
                    } else {
                        int cost = info.cost - GameManager.GetInstance().savedata.account.diamond;
                        NoticeUI.GetInstance().Refresh(ShopUI.GetInstance().GetNoticeWord(info.paytype , cost)+"\n(还需要"+cost+"钻石)" , ShopUI.GetInstance().GetTargetAct(info.paytype , cost));
                    }
                    break;
            }
        }
    }

    public void Refresh() {
        if (save == null || save.lv == 0) {
            have.SetActive(false);
            Transform button = transform.FindChild("Button");
            button.GetComponent<Image>().enabled = true;
            // Every child of the button except the one named choose is shown or hidden together
            // with the button image.
            foreach (Transform bc in button) {
                if (bc.name != "choose") {
                    bc.gameObject.SetActive(true);
                }
            }
            transform.FindChild("target").gameObject.SetActive(false);
        } else {

            Transform button = transform.FindChild("Button");
            button.GetComponent<Image>().enabled = false;
            foreach (Transform bc in button) {
                if (bc.name != "choose") {
                    bc.gameObject.SetActive(false);
                }
            }
            // The hero tag is shown only for hero-bound items.
            if (info.targetHero != 0) {
                Hero he = GameManager.GetInstance().GetHero(info.targetHero);
                transform.FindChild("des").GetComponent<Text>().text = info.des + (save == null ? "<color=#B50A14>("+he.name+"专属)</color>" : string.Empty);
                transform.FindChild("target").gameObject.SetActive(true);
                // The tag turns green when the bound hero has been recruited (level above 0), and
                // otherwise uses the same red as the description markup.
                if (GameManager.GetInstance().GetHeroSave(info.targetHero).lv > 0) {
                    transform.FindChild("target").GetComponent<Text>().color = new Color(0 , 139 / 255f , 0);
                } else {
                    transform.FindChild("target").GetComponent<Text>().color = new Color(181 / 255f , 10 / 255f , 20 / 255f);
                }
            }
            have.SetActive(true);
        }
    }

}
