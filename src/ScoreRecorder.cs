/*
 * Holds a game-manager reference and two hooks taking an action with its selected and target
 * grids; KingDiedBySoilder tests for an action named Attack where a RedSoilder is selected against
 * a BlackKing target.
 */
using UnityEngine;

public class ScoreRecorder : MonoBehaviour
{

    public DarkChessGameManager manager;


    public void CalculateScore(DarkChessAction action, DarkChessGrid selected, DarkChessGrid target)
    {

    }
    /// <summary>
    /// 國王被小兵吃掉
    /// </summary>
    public void KingDiedBySoilder(DarkChessAction action, DarkChessGrid selected, DarkChessGrid target)
    {

        if (action.name == "Attack" && 
            target.chessType.GetType() == typeof(BlackKing) &&
            selected.chessType.GetType() == typeof(RedSoilder))
        {
        }

    }
}
