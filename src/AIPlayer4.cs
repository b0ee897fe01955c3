/*
 * Runs a computer opponent that hands the search to a MiniMaxThread object while a coroutine polls
 * it each frame. GoChess hides the previous halo and calls AITurn, which flips a random face-down
 * grid while the colour is still Neutral, or starts Thinking when the judge's turn matches.
 * Thinking snapshots the board into AIMemoryStruct copies and starts the search at twice mDepth.
 * It keeps a quick FindTempAction result as a fallback and waits between 0.5 and about 13 seconds.
 * The chosen action is replayed through the inherited handlers, after which the halo marks the
 * target and the judge ends the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkChessStruct;

public class AIPlayer4 : DarkChessPlayer {
    [SerializeField]
    private DarkChessGameManager manager;

    public bool cheat;
    private Coroutine aiCoroutine;
    public GameObject AIHalo;
    public bool logFile = false;
    public UILabel debugLabel;
    public int mDepth = 2;
    private MiniMaxThread miniMax = new MiniMaxThread();
    /// <summary>
    /// Shows the halo only after 0.3 seconds of summed frame time, on the grid found by the
    /// action's gridID.
    /// </summary>
    public IEnumerator ShowAIHalo(DarkChessStruct.DarkChessActionStruct action) {
        float time = 0;
        while (time < 0.3f) {
            time += Time.deltaTime;
            yield return null;
        }
        Transform t = manager.Grids[action.targetGrid.gridID].transform;
        AIHalo.transform.localPosition = t.localPosition;
        AIHalo.SetActive(true);
    }
    public void UnshowAIHalo() {
        AIHalo.SetActive(false);
    }

    /// <summary>
    /// Keeps drawing random indices until a face-down grid comes up, so at least one must remain;
    /// the flip uses that grid as both source and target.
    /// </summary>
    public void ForceStart() {
        System.Random rand = new System.Random();
        int r = rand.Next(manager.Grids.Length);
        while (!manager.Grids[r].isBack) {
            r = rand.Next(manager.Grids.Length);
        }
        flip.Invoke2(manager.Grids[r].darkChessGrid, manager.Grids[r].darkChessGrid);
        judgement.EndTurn(this, manager.Grids[r].gameObject);
    }



    #region DarkChessPlayerVirtual
    /// <summary>
    /// Neutral is dropped, so only AIInit can reset the colour to Neutral.
    /// </summary>
    public override void SetColor(DarkChessColor color) {
        if (color == DarkChessColor.Neutral) {
            return;
        }
        base.SetColor(color);
    }

    public override void GoChess() {
        UnshowAIHalo();
        AITurn();
    }
    #endregion

    public void AIInit() {
        pColor = DarkChessColor.Neutral;
        UnshowAIHalo();
    }

    public void AITurn() {
        // Stopping the old coroutine first keeps a single thinking coroutine per player.
        if (aiCoroutine != null) { this.StopCoroutine(aiCoroutine); }
        if (pColor == DarkChessColor.Neutral) {
            ForceStart();
        } else if (pColor == judgement.ColorTurn) {
            aiCoroutine = this.StartCoroutine(Thinking(mDepth));
        }
    }

    IEnumerator Thinking(int depth) {
        //start a clock
        yield return null;
        // The clock starts after the first yielded frame, so the 0.5 and 13 second limits are
        // measured from then.
        float startThinking = Time.time;

        //initialize
        miniMax.SetState(pColor, depth * 2, new DarkChessStruct.AIMemoryStruct(manager.Grids, miniMax.ChessWeightsInit()));
        miniMax.logFile = logFile;
        // The depth handed over is mDepth times two, e.g. difficulty 2 gives depth 4. SetState and
        // FindTempAction each get their own AIMemoryStruct, because its constructor copies the
        // grids and weights, so the fallback and the started search do not share board state.
        miniMax.Start();
        DarkChessStruct.DarkChessActionStruct result = miniMax.FindTempAction(pColor,depth * 2, new DarkChessStruct.AIMemoryStruct(manager.Grids, miniMax.ChessWeightsInit()));

        //wait for 0.5 second first, and wait till minimax calculate finish but dont exceed 13s
        while (!miniMax.finished || Time.time - startThinking < 0.5f) {
            // The loop runs while the search is unfinished or less than 0.5 seconds have passed,
            // and breaks after 13 seconds: a search done at 0.2 s is still held until 0.5 s, while
            // one running at 13 s falls back to the temporary result.
            yield return null;
            if (Time.time - startThinking > 13) {
                break;
            }
        }

        if (!miniMax.finished) { //minimax dont finish
            // When the search has not finished, the fallback action is played before the search is
            // aborted, and the label also shows isAlive.
            ExecuteBestAction(result, true);
            miniMax.Abort();
            //Write to debug label 
            NguiUtil.SetText(debugLabel, result.selectedGrid.chessType.color + "" + result.selectedGrid.chessType.type + "\n" + miniMax.isAlive() + "\n" + result);

        } else { //minimax finished
            // Once the search finished, its own result replaces the fallback.
            result = miniMax.GetResult();
            ExecuteBestAction(result, true);
            //Write to debug label 
            NguiUtil.SetText(debugLabel, result.selectedGrid.chessType.color + "" + result.selectedGrid.chessType.type + "\n" + result.ToString());

        }
    }

    /// <summary>
    /// A None action triggers no handler but still shows the halo and ends the turn; EndTurn finds
    /// its grid through PosToID of the target position.
    /// </summary>
    void ExecuteBestAction(DarkChessStruct.DarkChessActionStruct bestAction, bool changeTurn) {
        switch (bestAction.type) {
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
    /// Doubled inside Thinking and read at the next AITurn.
    /// </summary>
    public void SetDifficulty(int i) {
        mDepth = i;
    }

    public void StopAIPlayer() {
        if (aiCoroutine != null)
            StopCoroutine(aiCoroutine);
    }
}
