/*
 * Drives a computer opponent through the DarkChessPlayer hooks. GoChess hides the last move's
 * halo, passes the clamped cycle speed to the minimax object and calls AITurn. While the player
 * still has the Neutral colour, AITurn flips a random face-down grid. Once its colour matches the
 * judge's turn, AITurn starts the Thinking coroutine at depth mDepth. ExecuteBestAction replays a
 * chosen action through the inherited flip, move and attack handlers, shows the halo on the target
 * grid after a short delay and ends the turn with the judge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkChessStruct;

public class AIPlayer3 : DarkChessPlayer
{
    [SerializeField]
    private DarkChessGameManager manager;
    [SerializeField]
    private Dictionary<DarkChessGrid, int> gridWeights;

    private Dictionary<DarkChessType, float> chessWeights;
    public bool cheat;
    private Coroutine aiCoroutine;
    [SerializeField]
    private UILabel label;
    private DarkChessAction myBestAction;
    public GameObject AIHalo;
    private Queue<float> CountSpeed = new Queue<float>();
    private MiniMaxForDarkChess miniMax = new MiniMaxForDarkChess(25);
    [SerializeField]
    private int thinkingCycleSpeed = 5;
    /// <summary>
    /// Values of 1 or less are raised to 2 and written back into the field, so the smallest speed
    /// handed on is 2; for example 0 becomes 2, while the default 5 passes through unchanged.
    /// </summary>
    public int ThinkingCycleSpeed
    {
        get
        {
            if (thinkingCycleSpeed <= 1)
            {
                thinkingCycleSpeed = 2;
            }
            return thinkingCycleSpeed;
        }
    }
    public int mDepth = 2;
    /// <summary>
    /// Waits until at least 0.3 seconds of frame time have summed up, then moves the halo onto the
    /// local position of the target grid, looked up by gridID, and shows it.
    /// </summary>
    public IEnumerator ShowAIHalo(DarkChessStruct.DarkChessActionStruct action)
    {
        float time = 0;
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        Transform t = manager.Grids[action.targetGrid.gridID].transform;
        AIHalo.transform.localPosition = t.localPosition;
        AIHalo.SetActive(true);
    }
    public void UnshowAIHalo()
    {
        AIHalo.SetActive(false);
    }

    public void ForceStart()
    {
        // The loop only ends once a face-down grid is drawn, so the board must still hold at least
        // one; passing the same grid as both arguments makes the flip act on that single grid.
        System.Random rand = new System.Random();
        int r = rand.Next(manager.Grids.Length);
        while (!manager.Grids[r].isBack)
        {
            r = rand.Next(manager.Grids.Length);
        }
        flip.Invoke2(manager.Grids[r].darkChessGrid, manager.Grids[r].darkChessGrid);
        judgement.EndTurn(this, manager.Grids[r].gameObject);
    }



    #region DarkChessPlayerVirtual
    /// <summary>
    /// Neutral is ignored here, so only AIInit can put the player back into the Neutral state that
    /// makes AITurn open with a random flip.
    /// </summary>
    public override void SetColor(DarkChessColor color)
    {
        if (color == DarkChessColor.Neutral)
        {
            return;
        }
        base.SetColor(color);
    }

    public override void GoChess()
    {
        UnshowAIHalo();
        miniMax.SetThinkingSpeed(ThinkingCycleSpeed);
        AITurn();
    }
    #endregion

    public void AIInit()
    {
        pColor = DarkChessColor.Neutral;
        UnshowAIHalo();
        ChessWeightInit();
    }

    /// <summary>
    /// Builds a fresh dictionary on every call, so repeated calls never collide on existing keys.
    /// King down to Soilder weigh 63, 31, 15, 7, 3 and 1, each one more than twice the next, so one
    /// piece outweighs one of each lower non-cannon rank together, e.g. 63 &gt; 31+15+7+3+1 = 57;
    /// cannons sit at 30.
    /// </summary>
    public void ChessWeightInit()
    {
        chessWeights = new Dictionary<DarkChessType, float>();
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackKing"), 63);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSi"), 31);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackShun"), 15);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCar"), 7);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackHorse"), 3);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSoilder"), 1);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCannon"), 30);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedKing"), 63);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSi"), 31);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedShun"), 15);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCar"), 7);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedHorse"), 3);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSoilder"), 1);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCannon"), 30);
    }

    public void AITurn()
    {
        // Stopping any earlier coroutine first keeps at most one thinking coroutine per player.
        if (aiCoroutine != null) { this.StopCoroutine(aiCoroutine); }
        if (pColor == DarkChessColor.Neutral)
        {
            ForceStart();
        }
        else if(pColor == judgement.ColorTurn)
        {
            // Thinking only starts when the judge reports this colour's turn; on any other turn
            // AITurn does nothing beyond stopping the old coroutine.
            aiCoroutine = this.StartCoroutine(Thinking(mDepth));
        }
    }

    IEnumerator Thinking(int depth)
    {
        yield return null;
    }

    /// <summary>
    /// Grids are found by gridID for the handlers but through GridPos.PosToID of the target
    /// position for EndTurn. A None action runs no handler, yet still shows the halo and ends the
    /// turn.
    /// </summary>
    void ExecuteBestAction(DarkChessStruct.DarkChessActionStruct bestAction, bool changeTurn)
    {
        switch (bestAction.type)
        {
            case DarkChessStruct.DarkChessActionStruct.ActionType.Flip:
                flip.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                break;
            case DarkChessStruct.DarkChessActionStruct.ActionType.Move:
                move.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                break;
            case DarkChessStruct.DarkChessActionStruct.ActionType.Attack:
                attack.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                break;
        }

        StartCoroutine(ShowAIHalo(bestAction));
        judgement.EndTurn(this, manager.Grids[GridPos.PosToID(bestAction.targetGrid.pos)].gameObject);
    }

    /// <summary>
    /// Takes effect at the next AITurn, which passes mDepth to Thinking.
    /// </summary>
    public void SetDifficulty(int i)
    {
        mDepth = i;
    }

    public void StopAIPlayer()
    {
        if(aiCoroutine!=null)
            StopCoroutine(aiCoroutine);
    }

 
}
