/*
 * Builds the end-of-game panel. OnEnable fills the level, experience text and experience bar from
 * the saved player data and the server's stats each time the panel is enabled. In single-player
 * mode, SetResult settles the game from the client's side: it counts the client's remaining
 * pieces, checks missions, grants or charges coins by difficulty and reports the battle. In other
 * modes it only shows which side won, drew or surrendered. SetRemainTroops supplies the piece
 * counts that both the troop panel and the win bonus use.
 */
using UnityEngine;
using System.Text;

public class GameResultPanel : MonoBehaviour
{
    [SerializeField] DarkChessJudgement judgement;
    [SerializeField] DarkChessGameManager manager;
    [SerializeField] RemainTroopsResult blackRemain;
    [SerializeField] RemainTroopsResult redRemain;
    [SerializeField] UILabel resultTitle;
    [SerializeField] UILabel playerLevel;
    [SerializeField] UILabel playerExp;
    [SerializeField] ControllableBarScript expBar;
    [SerializeField] UILabel rewardCoin;
    [SerializeField] UILabel bonusLabel;

    /// <summary>
    /// 累積加權表格
    /// </summary>
    int[] bonusTable = new int[7] { 9, 7, 6, 5, 2, 1, 3 }; 

    void OnEnable()
    {
        //經驗值
        StringBuilder builder = new StringBuilder();
        builder.Append(TextLocalization.Language.text("playerLvl"));
        builder.Append(": \t");
        // "N0" formats with group separators and no decimals, following the current culture.
        builder.Append(MjSave.instance.level.ToString("N0"));
        playerLevel.text = builder.ToString();

        builder = new StringBuilder();
        // The "xphi" server stat is shown after the slash and is also the divisor for the bar
        // fill.
        int _nextLevel = ZallaDexLogin.GameServer.playerStats["xphi"].AsInt;
        builder.Append(MjSave.instance.xp.ToString("N0"));
        builder.Append('/');
        builder.Append(_nextLevel.ToString("N0"));
        playerExp.text = builder.ToString();

        // Experience is rounded to a whole number through "F0" and parsed back before the float
        // division, so 450 of 1000 fills the bar to 0.45.
        expBar.SetSlider((float)int.Parse(MjSave.instance.xp.ToString("F0")) / _nextLevel);
    }

    public void SetResult(DarkChessColor color, string winType)
    {
        // Both the early return and the normal end call Loading.Hide, so the overlay shown here is
        // closed on each return path.
        Loading.Show();

        if (SceneTemp.mode == SceneTemp.PlayerMode.Single)
        {
            ClientPlayer _client = judgement.client;
            
            // Without a client there is no result to show.
            if (_client == null)
            {
                Loading.Hide();
                return;
            }
            // Only the client's side panel is shown, and _remain is filled in both branches, so it
            // is set before the win branch reads it.
            int[] _remain = null;
            if (_client.GetColor() == DarkChessColor.Black)
            {
                redRemain.gameObject.SetActive(false);
                blackRemain.gameObject.SetActive(true);
                ////取得各自剩餘兵數
                _remain = SetRemainTroops(blackRemain);
                MissionList.instance.CheckAllMissions(_remain);
                
            }
            else
            {
                redRemain.gameObject.SetActive(true);
                blackRemain.gameObject.SetActive(false);
                ////取得各自剩餘兵數
                _remain = SetRemainTroops(redRemain);
                MissionList.instance.CheckAllMissions(_remain);
            }

            // color names the winner for "victory" but the surrendering side for "surrender", so
            // the client wins when its own side is the victor or when the other side surrendered;
            // a Black client with ("Red", "surrender") wins.
            if ((_client.GetColor() == color&& winType=="victory")||
                (_client.GetColor() != color && winType == "surrender"))
            {
                NguiUtil.SetText(resultTitle, "勝利");
                ////獎勵
                StringBuilder builder = new StringBuilder();

				//如果是單機模式
				if (SceneTemp.mode == SceneTemp.PlayerMode.Single)
				{
                    // Difficulties 1, 3 and 5 earn 10, 30 and 50 coins, each added both to the
                    // mission tally and to the saved currency; any other difficulty shows +0 and
                    // adds nothing.
                    if (SceneTemp.difficulty == 1)
                    {
                        // The label shows the coins added and earned.
                        builder.Append("+10");
                        MissionList.instance.AddCoin(10);
                        MjSave.earnCurrency(InGameCurrency.coin, 10);
                    }
                    else if (SceneTemp.difficulty == 3)
                    {
                        builder.Append("+30");
                        MissionList.instance.AddCoin(30);
                        MjSave.earnCurrency(InGameCurrency.coin, 30);
                    }
                    else if (SceneTemp.difficulty == 5)
                    {
                        builder.Append("+50");
                        MissionList.instance.AddCoin(50);
                        MjSave.earnCurrency(InGameCurrency.coin, 50);
                    }
                    else
                    {
                        builder.Append("+0");
                    }
                }
                rewardCoin.text = builder.ToString();

                // The bonus sums remaining counts times weights; one King, two Si, three Soilder
                // and one Cannon give 1*9 + 2*7 + 3*1 + 1*3 = 29. It is shown in its own label and
                // paid on top of the difficulty reward, whatever the difficulty.
                int bonusValue = _remain[0] * bonusTable[0] +
                                  _remain[1] * bonusTable[1] +
                                  _remain[2] * bonusTable[2] +
                                  _remain[3] * bonusTable[3] +
                                  _remain[4] * bonusTable[4] +
                                  _remain[5] * bonusTable[5] +
                                  _remain[6] * bonusTable[6];

                NguiUtil.SetText(bonusLabel, "+"+ bonusValue);

                MissionList.instance.AddCoin(bonusValue);
                MjSave.earnCurrency(InGameCurrency.coin, bonusValue);
            }
            else if (winType == "draw")
            {
                // A draw neither earns nor costs coins.
                NguiUtil.SetText(resultTitle, "和局");
                rewardCoin.text = "+0";
            }
            else
            {
                // A loss shows +0 while difficulty 1 charges 20, 3 charges 50 and 5 charges 100
                // coins, from both the mission tally and the saved currency; other difficulties
                // charge nothing.
                NguiUtil.SetText(resultTitle, "戰敗");
                rewardCoin.text = "+0";

                if (SceneTemp.mode == SceneTemp.PlayerMode.Single)
                {
                    if (SceneTemp.difficulty == 1)
                    {                      
                        MissionList.instance.CostCoin(20);
                        MjSave.pay(InGameCurrency.coin, 20);
                    }
                    else if (SceneTemp.difficulty == 3)
                    {                       
                        MissionList.instance.CostCoin(50);
                        MjSave.pay(InGameCurrency.coin, 50);
                    }
                    else if (SceneTemp.difficulty == 5)
                    {
                        MissionList.instance.CostCoin(100);
                        MjSave.pay(InGameCurrency.coin, 100);
                    }
                }

            }
            // Runs once per single-player result after whichever outcome branch ran; the early
            // return for a missing client skips it.
            MissionList.instance.ReportBattle();
        }
        else
        {
            // In other modes the title is side name plus result word: a draw omits the side,
            // Neutral gives no side, and an unrecognised win type leaves only the side name. No
            // coins move and both troop panels are hidden.
            string resultStr = string.Empty;
            switch (winType)
            {
                case "victory":
                    resultStr = "勝利";
                    break;
                case "draw":
                    resultStr = "和局";
                    break;
                case "surrender":
                    resultStr = "投降";
                    break;
            }
            string colorStr = string.Empty;
            if (color == DarkChessColor.Black && winType != "draw")
            {
                colorStr = "黑方";
            }
            else if (color == DarkChessColor.Red && winType != "draw")
            {
                colorStr = "紅方";
            }
            NguiUtil.SetText(resultTitle, colorStr + resultStr);
            rewardCoin.text = "+0";

            redRemain.gameObject.SetActive(false);
            blackRemain.gameObject.SetActive(false);
        }
        Loading.Hide();
    }

	//設定結算剩餘兵數
    private int[] SetRemainTroops(RemainTroopsResult remains)
    {
        // Counts only pieces of the client's color, so the caller must have checked
        // judgement.client for null first.
        DarkChessColor color = judgement.client.GetColor();
        int[] _list = new int[7];

        // Empty grids are skipped, and exact-type checks map the Black and Red variant of each
        // kind to the same slot; a piece of any other type is not counted.
        for (int i = 0; i < manager.Grids.Length; i++)
        {
            if (manager.Grids[i].darkChessGrid.isEmpty)
            {
                continue;
            }
            if (manager.Grids[i].darkChessGrid.chessType.color == color)
            {
                if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackKing) ||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedKing))
                {
                    _list[0]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackSi)||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedSi))
                {
                    _list[1]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackShun) ||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedShun))
                {
                    _list[2]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackCar)||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedCar))
                {
                    _list[3]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackHorse)||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedHorse))
                {
                    _list[4]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackSoilder) ||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedSoilder))
                {
                    _list[5]++;
                }
                else if (manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(BlackCannon) ||
                    manager.Grids[i].darkChessGrid.chessType.GetType() == typeof(RedCannon))
                {
                    _list[6]++;
                }
            }
        }

        // The counts set the dimmed icons on the given panel and are returned for the mission
        // check and the win bonus.
        remains.SetCounts(_list[0], _list[1], _list[2], _list[3], _list[4], _list[5], _list[6]);

        return _list;
    }
}
