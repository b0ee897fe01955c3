/*
 * Fills one battle-record entry: two player-name labels tinted by their side, a time label, and a
 * result label built from a side and a result type. The entry also keeps a record name.
 * ChageSceneTempRecord copies that name into the static SceneTemp fields and sets PlayRecord mode.
 * NextScene then loads the scene at build index 3 additively on top of the current one, and those
 * static values stay set through the load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleRecordButton : MonoBehaviour
{
    /// <summary>
    /// 玩家1姓名
    /// </summary>
    public UILabel PlayerName1;

    /// <summary>
    /// 玩家2姓名
    /// </summary>
    public UILabel PlayerName2;

    /// <summary>
    /// 時間
    /// </summary>
    public UILabel time;

    /// <summary>
    /// 結果
    /// </summary>
    public UILabel result;

    /// <summary>
    /// 按鈕
    /// </summary>
    public ButtonScript button;

    public string recordName;

    /// <summary>
    /// 設定玩家1
    /// </summary>
    public void SetName1(string name1, string color)
    {
        NguiUtil.SetText(PlayerName1, name1);

        // The color arrives as a string and is compared with the enum name, so only "Red" gives a
        // red gradient top; any other value, null included, falls to black.
        if (color == DarkChessColor.Red.ToString())
        {
            PlayerName1.gradientTop = Color.red;
        }
        else
        {
            PlayerName1.gradientTop = Color.black;
        }
    }

    /// <summary>
    /// 設定玩家2
    /// </summary>
    public void SetName2(string name2, string color)
    {
        NguiUtil.SetText(PlayerName2, name2);

        // Same rule as SetName1: only the "Red" name tints red, everything else tints black.
        if (color == DarkChessColor.Red.ToString())
        {
            PlayerName2.gradientTop = Color.red;
        }
        else
        {
            PlayerName2.gradientTop = Color.black;
        }
    }

    /// <summary>
    /// 對戰時間
    /// </summary>
    public void SetTime(string time)
    {
        NguiUtil.SetText(this.time, time);
    }

    /// <summary>
    /// 設定紀錄
    /// </summary>
    public void SetResult(string color, string resultType)
    {
        // Any color other than the Black name, an unknown string included, labels the side as red.
        string colorStr = "紅方";
        if (color == DarkChessColor.Black.ToString())
        {
            colorStr = "黑方";
        }

        // An unknown result type matches no case and leaves the label unchanged; ("Black",
        // "victory") gives 黑方勝利 and a draw ignores the side.
        switch(resultType)
        {
            case "victory":
                NguiUtil.SetText(result, colorStr + "勝利");
                break;
            case "draw":
                NguiUtil.SetText(result, "和局");
                break;
            case "surrender":
                NguiUtil.SetText(result, colorStr + "投降");
                break;

        }
    }

    public void SetSceneTempRecordName(string recordName)
    {
        this.recordName = recordName;
    }

    public void ChageSceneTempRecord()
    {
        SceneTemp.recordName = recordName;
        SceneTemp.mode = SceneTemp.PlayerMode.PlayRecord;
    }

    public void NextScene()
    {
        SceneManager.LoadSceneAsync(3, LoadSceneMode.Additive);
    }
}
