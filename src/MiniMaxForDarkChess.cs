/*
 * Searches ahead for the AI's next dark-chess move with a depth-first minimax kept on explicit
 * stacks and run as a coroutine. Start copies the board and lists the AI's root actions. Each loop
 * step takes an action from the top level and applies it to a copy of that level's board, then
 * either descends with the other side to move or keeps a leaf score. When a level runs out of
 * actions, its scores collapse to a max on the AI's turns or a min on the opponent's and replace
 * the score of the action that led there. FinalCalculate adds capture weights to root attacks,
 * picks the highest, sets bestAction and raises finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using System.Linq;

public class MiniMaxForDarkChess
{
    /// <summary>
    /// Loop iterations between yields; with 25, Start yields on iterations 24, 49, 74 and so on.
    /// </summary>
    private int thinkingCycleSpeed = 25;
    private DarkChessStruct.AIMemoryStruct currentMemory;
    /// <summary>
    /// stackMemory, stackAction and stackBrenchScores grow and shrink together, one entry per
    /// search level: the board at that level, the actions still untried there, and the scores of
    /// the tried ones.
    /// </summary>
    private Stack<DarkChessStruct.AIMemoryStruct> stackMemory = new Stack<DarkChessStruct.AIMemoryStruct>();
    private Stack<Queue<DarkChessStruct.DarkChessActionStruct>> stackAction;
    private Stack<float> stackMaxScore= new Stack<float>();
    private Queue<DarkChessStruct.DarkChessActionStruct> currentActions;
    private DarkChessStruct.DarkChessActionStruct action;
    private int timer;
    private int depth;
    private DarkChessColor theColor;
    /// <summary>
    /// Actions along the current path whose scores are still pending; UpdateBrench pops one to
    /// write a collapsed child score into its parent's dictionary.
    /// </summary>
    private Stack<DarkChessStruct.DarkChessActionStruct> stackBrenchs;
    private Stack<Dictionary<DarkChessStruct.DarkChessActionStruct, float>> stackBrenchScores;
    private Dictionary<DarkChessStruct.DarkChessActionStruct, float> currentBrenchScores;
    /// <summary>
    /// Score of the first root flip, reused for later root flips when cheat is off; 0 means not
    /// taken yet.
    /// </summary>
    private float flipScore;

    /// <summary>
    /// Only ChessWeightsInit fills this, so it must run before FinalCalculate meets any root
    /// attack.
    /// </summary>
    private Dictionary<DarkChessStruct.DarkChessTypeStruct, float> chessWeights;

    public MiniMaxForDarkChess(int thinkingCycleSpeed)
    {
        this.thinkingCycleSpeed = thinkingCycleSpeed;
        stackMemory = new Stack<DarkChessStruct.AIMemoryStruct>();
        stackAction = new Stack<Queue<DarkChessStruct.DarkChessActionStruct>>();
        stackMaxScore = new Stack<float>();
        stackBrenchs = new Stack<DarkChessStruct.DarkChessActionStruct>();
        stackBrenchScores = new Stack<Dictionary<DarkChessStruct.DarkChessActionStruct, float>>();
    }

    /// <summary>
    /// False from StartInit until FinalCalculate sets bestAction, so a caller can poll it while the
    /// coroutine runs.
    /// </summary>
    public bool finished { get ; private set; }
    public bool cheat { get ; private set; }
    public DarkChessStruct.DarkChessActionStruct bestAction { get; private set; }
    

    public void SetThinkingSpeed(int i)
    {
        this.thinkingCycleSpeed = i;
    }

    public void SetCheat(bool b)
    {
        cheat = b;
    }

    /// <summary>
    /// Black and Red pieces of the same kind share a weight; FinalCalculate adds the target's
    /// weight to each root attack's score, for example 7 for a RedCar target.
    /// </summary>
    public Dictionary<DarkChessStruct.DarkChessTypeStruct, float> ChessWeightsInit()
    {
        chessWeights = new Dictionary<DarkChessStruct.DarkChessTypeStruct, float>();
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackKing"), 63f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackSi"), 31f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackShun"), 15f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackCar"), 7f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackHorse"), 3f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackSoilder"), 1f); 
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackCannon"), 30f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedKing"), 63f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedSi"), 31f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedShun"), 15f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedCar"), 7f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedHorse"), 3f);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedSoilder"), 1f); 
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedCannon"), 30f);
        return chessWeights;
    }

    private void StartInit(DarkChessColor color,DarkChessStruct.AIMemoryStruct memory)
    {
        finished = false;
        currentMemory = new DarkChessStruct.AIMemoryStruct(memory);
        stackMemory.Push(currentMemory);
        // Only the root lists flips; deeper levels are built by GoForward without them.
        stackAction.Push(GetAllActions(color, currentMemory, true, true, true));
        stackMaxScore.Push(currentMemory.scores[color]);
        timer = 0;
        depth = 0;
        theColor = color;
        stackBrenchScores.Push(new Dictionary<DarkChessStruct.DarkChessActionStruct, float>());
        currentBrenchScores = null;
        flipScore = 0;
    }

    /// <summary>
    /// Caps depth by face-up piece count: above 15 pieces at most 4, above 10 at most 6, above 8 at
    /// most 8. depthMax 10 with 12 face-up pieces drops to 8 and then to 6; a smaller depthMax is
    /// never raised.
    /// </summary>
    private int ResetDepthMax(int depthMax,DarkChessStruct.AIMemoryStruct memory)
    {
        int frontChessCount = memory.GetFrontChess().Count;
        if (depthMax>8&&frontChessCount>8) { depthMax = 8; }
        if (depthMax>6&&frontChessCount>10){depthMax = 6;}
        if (depthMax>4 && frontChessCount>15) { depthMax = 4;}
        return depthMax;
    }
    
    public IEnumerator Start(DarkChessColor color, int depthMax, DarkChessStruct.AIMemoryStruct memory)
    {
        // Clear empties the stacks but leaves bestAction from the previous search until
        // FinalCalculate replaces it.
        Clear();

        StartInit(color,memory);
        depthMax = ResetDepthMax(depthMax, memory);
        // When run as a Unity coroutine, each yield of null hands control back until the next
        // frame.
        yield return null;
        Debug.Log("==========================================");

        while (stackMemory.Count > 0)
        {
            timer++;

            if ( timer % thinkingCycleSpeed == thinkingCycleSpeed - 1)
            {
                yield return null;
            }

            // An exhausted level is closed: its scores collapse onto the action that led to it,
            // then its board and queue are popped and the side switches back. Popping the root
            // level ends the loop.
            if (!hasNextAction())
            {
                depth--;
                UpdateBrench(color);
                GoBack();
            }
            else
            {
                SaveAndCalculate(color);
                stackBrenchs.Push(action);
                currentBrenchScores = stackBrenchScores.Peek();

                // Scores are always read for the AI's color, so maximising and minimising levels
                // compare the same viewpoint.
                float score_tmp = currentMemory.scores[color];

                // A skipped flip already has its score and has been popped from stackBrenchs, so
                // depth must not increase.
                if (SkipFlipCalcuation()) { continue; }
                
                currentBrenchScores.Add(action,score_tmp);
                depth++;

                // At the depth limit the action stays a leaf with its direct score, and the depth
                // step is undone at once.
                if (depth < depthMax)
                {
                    GoForward(color);
                }
                else
                {
                    depth--;
                    PassAndNext();
                }
            }
        }
        Debug.Log("depthMax = " + depthMax);
        FinalCalculate();
        yield break;
    }

    public void FinalCalculate()
    {
        Debug.Log("------------------------------------------------");
        // After the loop, currentBrenchScores holds the root dictionary popped by the last
        // UpdateBrench.
        List<DarkChessStruct.DarkChessActionStruct> currentActionGroup = new List<DarkChessStruct.DarkChessActionStruct>(currentBrenchScores.Keys);
        foreach (DarkChessStruct.DarkChessActionStruct action in currentActionGroup)
        {
            if (action.type == DarkChessStruct.DarkChessActionStruct.ActionType.Attack)
            {
                // An attack whose branch scored 5 on a RedCar target becomes 5 + 7 = 12.
                currentBrenchScores[action] += chessWeights[action.targetGrid.chessType];
                
            }
        }

        
        List<KeyValuePair<DarkChessStruct.DarkChessActionStruct, float>> cBS = currentBrenchScores.ToList();
        // Sorts from highest to lowest.
        cBS.Sort( (x,y) => y.Value.CompareTo(x.Value));
        // Needs at least one root action, since First() throws on an empty list; List.Sort is not
        // stable, so among equal scores the picked action does not follow queue order.
        bestAction = cBS.First().Key;
        Debug.Log(bestAction);
        finished = true;
    }
    
    public DarkChessColor ChangeColor(DarkChessColor color)
    {
        // Neutral and other values come back unchanged.
        if (color == DarkChessColor.Black)
        {
            color = DarkChessColor.Red;
        }
        else if (color == DarkChessColor.Red)
        {
            color = DarkChessColor.Black;
        }
        return color;
    }

    public void SaveAndCalculate(DarkChessColor color)
    {
        // Each action runs on a fresh copy of its level's board, so the stacked board stays intact
        // for the sibling actions.
        currentMemory = new DarkChessStruct.AIMemoryStruct( stackMemory.Peek());
        currentActions = stackAction.Peek();
        action = currentActions.Dequeue();
        currentMemory.ExecuteAction(action);
        // With cheat off, the grid of a flip action is set to Lock.
        if (action.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip && cheat==false)
        {
            action.selectedGrid.SetState(DarkChessStruct.DarkChessGridStruct.GridState.Lock);
        }
    }

    bool SkipFlipCalcuation()
    {
        bool skip = false;
        // Applies only to root flips with cheat off once the root already holds a score. The first
        // flip found in the dictionary gives flipScore its collapsed score, but the flip whose
        // turn triggers that lookup is still searched; from the next flip on, each copies
        // flipScore and skips its subtree. If that first flip scored exactly 0, flipScore stays
        // unset and flips keep being searched.
        if (action.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip && depth == 0 && !cheat && currentBrenchScores.Count > 0)
        {
            if (flipScore == 0)
            {
                DarkChessStruct.DarkChessActionStruct action_flip = DarkChessStruct.DarkChessActionStruct.Null;
                foreach (KeyValuePair<DarkChessStruct.DarkChessActionStruct, float> item in currentBrenchScores)
                {
                    if (item.Key.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip)
                    {
                        action_flip = item.Key;
                        break;
                    }
                }

                if (action_flip.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip)
                {
                    flipScore = currentBrenchScores[action_flip];
                }
            }
            else
            {
                //翻棋子計算比較浪費，之前的分數跟pass增減無影響，所以直接跳過
                currentBrenchScores.Add(action, flipScore);
                PassAndNext();
                skip = true;
            }

        }
        return skip;
    }

    /// <summary>
    /// Drops the pending action without collapsing, keeping the score already stored for it.
    /// </summary>
    void PassAndNext()
    {
        //pass，AI下一步
        stackBrenchs.Pop();
    }
    void GoForward(DarkChessColor color)
    {
        // One level down the side to move switches; the AI's deeper turns may move or attack but
        // not flip, and the opponent's may only attack.
        theColor = ChangeColor(theColor);
        stackMemory.Push(currentMemory);
        if (theColor == color)
        {
            currentActions = GetAllActions(theColor, currentMemory, false, true, true);
        }
        else
        {
            currentActions = GetAllActions(theColor, currentMemory, false, false, true);
        }
        stackAction.Push(currentActions);
        stackBrenchScores.Push(new Dictionary<DarkChessStruct.DarkChessActionStruct, float>());
    }

    bool hasNextAction()
    {
        return stackAction.Peek().Count > 0;
    }

    void GoBack()
    {
        theColor = ChangeColor(theColor);
        stackMemory.Pop();
        stackAction.Pop();
    }
    void UpdateBrench( DarkChessColor color)
    {
        // For a level where no action was tried, the dictionary is empty and the board pushed for
        // that level, still in currentMemory, supplies the score.
        float score = currentMemory.scores[color];
        currentBrenchScores = stackBrenchScores.Pop();
        if (currentBrenchScores.Count > 0)
        {
            // theColor is still the side that acted at this level, so AI levels keep their best
            // score and opponent levels the worst for the AI: {3, 5} gives 5 at an AI level, {2,
            // -1} gives -1 at an opponent level.
            if (theColor == color)
            {
                score = currentBrenchScores.Values.Max();
            }
            else
            {
                score = currentBrenchScores.Values.Min();
            }
        }
        // At the root no pending action remains, so the root dictionary stays in
        // currentBrenchScores for FinalCalculate.
        if (stackBrenchs.Count>0)
        {
            DarkChessStruct.DarkChessActionStruct action = stackBrenchs.Pop();
            stackBrenchScores.Peek()[action] = score;
        }
    }

    Queue<DarkChessStruct.DarkChessActionStruct> GetAllActions(DarkChessColor color , DarkChessStruct.AIMemoryStruct memory, bool flip, bool move,bool attack)
    {
        Queue<DarkChessStruct.DarkChessActionStruct> result = new Queue<DarkChessStruct.DarkChessActionStruct>();
        for (int i = 0; i < memory.grids.Length; i++)
        {
            // A face-down grid becomes a Flip with the same grid as selected and target; when
            // flips are off it falls through to the face-up test.
            if (memory.grids[i].isBack&&flip)
            {
                result.Enqueue( new DarkChessStruct.DarkChessActionStruct( DarkChessStruct.DarkChessActionStruct.ActionType.Flip, memory.grids[i], memory.grids[i]));
            }
            else if (memory.grids[i].isFront)
            {
                // Face-up grids with no piece are skipped; only the given color's pieces
                // contribute, in grid order, with the Move and Attack sets from SearchRoute
                // filtered by the flags.
                if (memory.grids[i].chessType.type == DarkChessStruct.DarkChessTypeStruct.ChessType.None)
                {
                    continue;
                }
                if (memory.grids[i].chessType.color == color)
                {
                    Dictionary<DarkChessStruct.DarkChessActionStruct.ActionType, HashSet<DarkChessStruct.DarkChessGridStruct>> state= memory.SearchRoute(memory.grids[i]);
                    foreach (DarkChessStruct.DarkChessActionStruct.ActionType key in state.Keys)
                    {
                        if (key == DarkChessStruct.DarkChessActionStruct.ActionType.Move&&move)
                        {
                            foreach (DarkChessStruct.DarkChessGridStruct item in state[key])
                            {
                                result.Enqueue( new DarkChessStruct.DarkChessActionStruct( DarkChessStruct.DarkChessActionStruct.ActionType.Move, memory.grids[i], item));
                            }
                        }
                        if (key == DarkChessStruct.DarkChessActionStruct.ActionType.Attack&&attack)
                        {
                            foreach (DarkChessStruct.DarkChessGridStruct item in state[key])
                            {
                                result.Enqueue( new DarkChessStruct.DarkChessActionStruct( DarkChessStruct.DarkChessActionStruct.ActionType.Attack, memory.grids[i], item));
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    public void Clear()
    {
        // finished, flipScore and bestAction are left as they are; StartInit resets finished and
        // flipScore.
        depth = 0;
        stackMemory.Clear();
        stackAction.Clear();
        stackMaxScore.Clear();
        stackBrenchs.Clear();
        stackBrenchScores.Clear();
    }
}
