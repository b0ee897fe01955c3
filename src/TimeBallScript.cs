/*
 * Drives a turn indicator: arrows mark whose turn it is and a label shows whole seconds remaining;
 * the attribute makes Unity add a CountDownTimer on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CountDownTimer))]
public class TimeBallScript : MonoBehaviour
{
    [SerializeField] GameObject leftArrow;
    [SerializeField] GameObject rightArrow;
    [SerializeField] UILabel countDownLabel;


   

    /// <summary>
    /// Starts with both arrows hidden and the label at 15.
    /// </summary>
    public void Init()
    {

        SetArrow(DarkChessColor.Neutral,string.Empty);
        SetLabel(15f);
    }

    /// <summary>
    /// 設置輪到哪一方的箭頭
    /// </summary>
    public void SetArrow(DarkChessColor color,string playerType)
    {
        // Red lights the left arrow and Black the right one; any other color hides both, and
        // playerType does not change the result.
        if (color == DarkChessColor.Red)
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(false);
        }
        else if (color == DarkChessColor.Black)
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(true);
        }
        else
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(false);
        }
    }

    /// <summary>
    /// 顯示label
    /// </summary>
    /// <param name="seconds">時間秒數</param>
    public void SetLabel(float seconds)
    {
        // Rounds up, so 14.2 seconds shows 15 and 0.0 shows 0.
        int time = Mathf.CeilToInt(seconds);
        countDownLabel.text = time.ToString();
    }
}
