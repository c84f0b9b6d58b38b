/*
 * Shows a statistics panel: Init binds the close button, and each Show(true) calls Refresh, which
 * looks up ten Text children by name and writes labelled values from the save data and from
 * GameManager's top soldier and hero attributes. Closing hides the panel and has UIControl switch
 * to its buttons child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TotalUI : PanelBase
{
    static TotalUI _instance;

    public TotalUI()
    {

    }

    public static TotalUI GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TotalUI();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        transform.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(ClickNo);
    }

    private void ClickNo()
    {
        Show(false);
        // Switches UIControl to its buttons child, the same target TopUI uses when it closes.
        UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
    }

    private void Refresh()
    {
        // Each named child must exist under the panel; these lookups run again on every refresh.
        Text killmonster = transform.FindChild("killmonster").GetComponent<Text>();
        Text killboss = transform.FindChild("killboss").GetComponent<Text>();
        Text toprank = transform.FindChild("toprank").GetComponent<Text>();
        Text treecount = transform.FindChild("treecount").GetComponent<Text>();

        Text player01 = transform.FindChild("player01").GetComponent<Text>();
        Text player02 = transform.FindChild("player02").GetComponent<Text>();
        Text player03 = transform.FindChild("player03").GetComponent<Text>();

        Text hero01 = transform.FindChild("hero01").GetComponent<Text>();
        Text hero02 = transform.FindChild("hero02").GetComponent<Text>();
        Text hero03 = transform.FindChild("hero03").GetComponent<Text>();

        killmonster.text = "击杀怪物数量:" + GameManager.GetInstance().savedata.account.killmonster;
        // Boss kills come from integer division of the tower count, so a towernum of 27 shows 2.
        killboss.text = "击杀BOSS数量:" + GameManager.GetInstance().towernum/10;
        toprank.text = "历史最高排名:" + GameManager.GetInstance().savedata.account.toprank;
        treecount.text = "终极召唤次数:" + GameManager.GetInstance().savedata.account.treecount;

        TotalAttribute tatt = GameManager.GetInstance().GetTopPlayerAttribute();
        player01.text = "最高士兵生命:" + tatt.hp;
        player02.text = "最高士兵攻击:" + tatt.att;
        player03.text = "最高士兵移动速度:" + tatt.speed;

        // tatt is reused for the hero values only after the soldier labels have been written.
        tatt = GameManager.GetInstance().GetTopHeroAttribute();
        hero01.text = "最高英雄生命:" + tatt.hp;
        hero02.text = "最高英雄攻击:" + tatt.att;
        hero03.text = "最高英雄移动速度:" + tatt.speed;
    }

    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            Refresh();
        }
    }
}
