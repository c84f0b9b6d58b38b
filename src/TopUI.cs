/*
 * Fills a leaderboard panel with two grids of TopInfo rows, built once in Init from the children
 * of 01/grid and 02/grid in hierarchy order. Each time the panel is shown, Refresh has GameManager
 * update the AI and report the player's rank, then writes the top list into the first grid and a
 * list around the player's rank into the second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class TopUI : PanelBase
{
    static TopUI _instance;

    private List<TopInfo> topinfolist01 = new List<TopInfo>();

    private List<TopInfo> topinfolist02 = new List<TopInfo>();

    public TopUI()
    {

    }

    public static TopUI GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TopUI();
        }
        return _instance;
    }

    public void Init(Transform t)
    {
        transform = t;
        var grid01 = transform.FindChild("01/grid");
        foreach (Transform info in grid01)
        {
            TopInfo topInfo = new TopInfo();
            topInfo.Init(info);
            topinfolist01.Add(topInfo);
        }

        var grid02 = transform.FindChild("02/grid");
        foreach (Transform info in grid02)
        {
            TopInfo topInfo = new TopInfo();
            topInfo.Init(info);
            topinfolist02.Add(topInfo);
        }

        transform.FindChild("CloseBtn").GetComponent<Button>().onClick.AddListener(Close);
    }

    private void Refresh()
    {
        GameManager.GetInstance().RefreshAI();
        // Index is used as a 1-based rank: the row at Index - 1 shows the player's own nickname
        // and tower count instead of a saved entry.
        int Index = GameManager.GetInstance().getPlayerTopNum();

        List<RankSave> ranklist = GameManager.GetInstance().savedata.ranksaves;

        // add walks ranklist apart from i, so the player's row consumes no entry; with Index 2 and
        // five rows, rows 0, 2, 3 and 4 show entries 0, 1, 2 and 3. ranklist needs an entry for
        // every other row.
        int add = 0;
        for (int i = 0; i < topinfolist01.Count; i++)
        {
            if ((Index -1) == i)
            {
                topinfolist01[i].Refresh(0, GameManager.GetInstance().savedata.account.nickname, GameManager.GetInstance().towernum, false);
            }
            else
            {
                topinfolist01[i].Refresh(0, ranklist[add].name, ranklist[add].num, false);
                add++;
            }
        }

        List<RankSave> list01 = GameManager.GetInstance().getPlayerRankList(Index);
        list01.Reverse();

        for (int i = 0; i < list01.Count; i++)
        {
            // Rows are filled in reversed order, and a row is flagged when its entry id equals the
            // player's rank; the second grid needs at least as many rows as list01 has entries.
            topinfolist02[i].Refresh(list01[i].id, list01[i].name, list01[i].num, list01[i].id == Index);
        }

        Debug.Log("玩家名次" + Index);
    }


    public override void Show(bool b)
    {
        base.Show(b);
        if (b)
        {
            Refresh();
        }
    }

	private void Close()
	{
        Show(false);
        UIControl.GetInstance().changeUI(UIControl.GetInstance().transform.FindChild("buttons").gameObject);
	}
}
