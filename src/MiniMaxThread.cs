/*
 * Searches for the best next action for one color with a depth-limited minimax that runs on a
 * thread and uses explicit stacks instead of recursion. SetState stores the color, depth and
 * board; Run then clears the stacks, seeds the root ply and loops until the root ply is exhausted.
 * Each ply keeps a board copy, a queue of untried actions and a map of action scores, and
 * finishing a ply backs its max or min up into the parent entry. FinalCalculate adds capture
 * weights to the root scores, picks the highest and sets finished, which GetResult clears.
 * ChessWeightsInit must run before a search.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class MiniMaxThread : BaseThread {
    private DarkChessColor myColor;
    private int myDepthMax;
    private DarkChessStruct.AIMemoryStruct myMemory;
    /// <summary>
    /// One board per ply, from the root down; the main loop ends when this stack is empty.
    /// </summary>
    Stack<DarkChessStruct.AIMemoryStruct> stackMemory = new Stack<DarkChessStruct.AIMemoryStruct>();
    DarkChessStruct.AIMemoryStruct currentMemory;
    /// <summary>
    /// Untried actions for each ply, kept level with stackMemory.
    /// </summary>
    Stack<Queue<DarkChessStruct.DarkChessActionStruct>> stackAction;
    Queue<DarkChessStruct.DarkChessActionStruct> currentActions;
    /// <summary>
    /// Action most recently dequeued by SaveAndCalculate, read by SkipFlipCalcuation and the main
    /// loop.
    /// </summary>
    DarkChessStruct.DarkChessActionStruct action;
    int timer;
    /// <summary>
    /// Ply of the action being evaluated: 0 is the root, and it drops to -1 when the root ply
    /// finishes.
    /// </summary>
    int depth = 0;
    /// <summary>
    /// Color whose move the current ply holds; GoForward and GoBack toggle it.
    /// </summary>
    DarkChessColor theColor;
    Stack<float> stackMaxScore = new Stack<float>();
    /// <summary>
    /// Actions taken from the root down to the current ply. UpdateBrench pops this to find which
    /// parent entry receives a backed-up score.
    /// </summary>
    Stack<DarkChessStruct.DarkChessActionStruct> stackBrenchs;
    /// <summary>
    /// One action-to-score map per ply; the top is the ply being expanded.
    /// </summary>
    Stack<Dictionary<DarkChessStruct.DarkChessActionStruct, float>> stackBrenchScores;
    /// <summary>
    /// After the loop ends this holds the root map, which FinalCalculate reads.
    /// </summary>
    Dictionary<DarkChessStruct.DarkChessActionStruct, float> currentBrenchScores;
    /// <summary>
    /// Score shared by root flips; 0 also means that no score has been cached yet.
    /// </summary>
    float flipScore = 0f;
    private Dictionary<DarkChessStruct.DarkChessTypeStruct, float> chessWeights;
    public bool logFile = false;
    public MiniMaxThread() {
        finished = false;

        stackMemory = new Stack<DarkChessStruct.AIMemoryStruct>();
        stackAction = new Stack<Queue<DarkChessStruct.DarkChessActionStruct>>();
        stackMaxScore = new Stack<float>();
        stackBrenchs = new Stack<DarkChessStruct.DarkChessActionStruct>();
        stackBrenchScores = new Stack<Dictionary<DarkChessStruct.DarkChessActionStruct, float>>();
    }

    public DarkChessStruct.DarkChessActionStruct myBestAction {
        get;
        private set;
    }

    public bool finished {
        get;
        private set;
    }

    /// <summary>
    /// When true, flips are searched like any other action and flipped grids are not locked.
    /// </summary>
    public bool cheat {
        get;
        private set;
    }
    public DarkChessStruct.DarkChessActionStruct bestAction {
        get;
        private set;
    }

    public void SetCheat(bool b) {
        cheat = b;
    }
    /// <summary>
    /// Gives the same weight to a piece type of either color. FindTempAction and FinalCalculate
    /// index this map, so it must be built first; calling it again replaces the map.
    /// </summary>
    public Dictionary<DarkChessStruct.DarkChessTypeStruct, float> ChessWeightsInit() {

        chessWeights = new Dictionary<DarkChessStruct.DarkChessTypeStruct, float>();

        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackKing"), 63);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackSi"), 31);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackShun"), 15);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackCar"), 7);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackHorse"), 3);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackSoilder"), 1);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("BlackCannon"), 30);

        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedKing"), 63);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedSi"), 31);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedShun"), 15);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedCar"), 7);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedHorse"), 3);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedSoilder"), 1);
        chessWeights.Add(DarkChessStruct.DarkChessTypeStructFactory.GetChessType("RedCannon"), 30);

        return chessWeights;
    }

    /// <summary>
    /// Seeds the root ply with a copy of the board, every flip, move and attack for color, and an
    /// empty score map. theColor starts as the searching color.
    /// </summary>
    void StartInit(DarkChessColor color, DarkChessStruct.AIMemoryStruct memory) {
        finished = false;
        currentMemory = new DarkChessStruct.AIMemoryStruct(memory);
        stackMemory.Push(currentMemory);
        stackAction.Push(GetAllActions(color, currentMemory, true, true, true));
        stackMaxScore.Push(currentMemory.scores[color]);

        timer = 0;
        depth = 0;
        theColor = color;
        stackBrenchScores.Push(new Dictionary<DarkChessStruct.DarkChessActionStruct, float>());
        currentBrenchScores = null;
        flipScore = 0f;
    }
    /// <summary>
    /// Caps the depth as more pieces turn face up. For example, depthMax 10 with 12 face-up pieces
    /// becomes 8 at the first check and 6 at the second; the third needs more than 15, so 6 is
    /// returned.
    /// </summary>
    int ResetDepthMax(int depthMax, DarkChessStruct.AIMemoryStruct memory) {
        int frontChessCount = memory.GetFrontChess().Count;
        if (depthMax > 8 && frontChessCount > 8) {
            depthMax = 8;
        }
        if (depthMax > 6 && frontChessCount > 10) {
            depthMax = 6;
        }
        if (depthMax > 4 && frontChessCount > 15) {
            depthMax = 4;
        }

        return depthMax;
    }

    /// <summary>
    /// Only stores the inputs for Run, so it must be called before the thread starts.
    /// </summary>
    public void SetState(DarkChessColor color, int depthMax, DarkChessStruct.AIMemoryStruct memory) {
        finished = false;

        myColor = color;
        myDepthMax = depthMax;
        myMemory = memory;
    }

    public void AlgorithmMain(DarkChessColor color, int depthMax, DarkChessStruct.AIMemoryStruct memory) {
        depthMax = ResetDepthMax(depthMax, memory);
        while (stackMemory.Count > 0) {
            timer++;
            // When a ply runs out of actions, its score is backed up into the parent entry and the
            // search steps back one ply. At the root this pops the last board and ends the loop.
            if (!hasNextAction()) {
                depth--;
                UpdateBrench(color);

                GoBack();
            }
            else {
                // Applies the next action to a fresh copy of this ply's board, then reads the
                // score from the searching color's side.
                SaveAndCalculate(color);

                stackBrenchs.Push(action);
                currentBrenchScores = stackBrenchScores.Peek();
                float score_tmp = currentMemory.scores[color];
                // Root flips after the cached one are recorded by SkipFlipCalcuation and not
                // searched further.
                if (SkipFlipCalcuation())
                    continue;

                // Records the immediate score first; if the action is searched deeper,
                // UpdateBrench overwrites it later.
                currentBrenchScores.Add(action, score_tmp);
                // Pruning empties this ply's queue, so the next pass backs the ply up and returns
                // to the parent.
                if (SkipBadAction(color, score_tmp, depth)) {
                    try {
                        stackAction.Peek().Clear();
                        PassAndNext();
                        continue;
                    }
                    catch (System.Exception) {
                    }


                }

                // At the depth limit the action stays a leaf with its immediate score, and only
                // its path entry is removed.
                depth++;
                if (depth < depthMax) {
                    GoForward(color);
                }
                else {
                    depth--;
                    PassAndNext();
                }

            }


        }
        FinalCalculate();
    }
    /// <summary>
    /// Greedy fallback: returns the first action unless a later capture takes a heavier piece.
    /// candidateWeight is not reset, so a non-capture after a capture keeps that capture's weight.
    /// </summary>
    public DarkChessStruct.DarkChessActionStruct FindTempAction(DarkChessColor color, int depthMax, DarkChessStruct.AIMemoryStruct memory) {
        // Dequeues without checking, so at least one action must exist; ties keep the earlier
        // action because the comparison is strict.
        var actions = GetAllActions(color, memory, true, true, true);

        var candidate = actions.Dequeue();
        float candidateWeight = 0f;
        float bestWeight = 0f;
        DarkChessStruct.DarkChessActionStruct action = candidate;
        if (candidate.type == DarkChessStruct.DarkChessActionStruct.ActionType.Attack) {
            bestWeight = chessWeights[candidate.targetGrid.chessType];
        }
        while (actions.Count > 0) {
            candidate = actions.Dequeue();
            if (candidate.type == DarkChessStruct.DarkChessActionStruct.ActionType.Attack)
                candidateWeight = chessWeights[candidate.targetGrid.chessType];

            if (candidateWeight > bestWeight) {
                action = candidate;
                bestWeight = candidateWeight;
            }

        }

        return action;
    }

    /// <summary>
    /// Acts only on the opponent's ply. It lifts this ply's map off the stack, takes the parent
    /// map's last enumerated entry as the branch leading here, and compares this reply's score with
    /// the parent's other entries. For example, with siblings {A: 5} and a reply scoring 3, the
    /// branch can score no more than 3, so skip is true. The parent entry is then rewritten with
    /// the reply's score. Any exception, such as at a ply with no parent map, leaves skip false.
    /// </summary>
    public bool SkipBadAction(DarkChessColor color, float score_tmp, int depth) {
        bool skip = false;
        if (theColor != color) {
            try {
                var dict = stackBrenchScores.Pop();
                DarkChessStruct.DarkChessActionStruct parent = stackBrenchScores.Peek().Last().Key;

                stackBrenchScores.Peek().Remove(parent);
                if (stackBrenchScores.Peek().Count > 0) {
                    float max = stackBrenchScores.Peek().Values.Max();
                    if (max > score_tmp)
                        skip = true;
                }
                stackBrenchScores.Peek().Add(parent, score_tmp);
                stackBrenchScores.Push(dict);
            }
            catch (System.Exception) {
            }


        }

        return skip;
    }

    /// <summary>
    /// Needs a non-empty root map. Capture weights are added on top of the backed-up scores; for
    /// example, an attack scored 2 on a piece weighted 7 ranks as 9. The highest total wins.
    /// </summary>
    public void FinalCalculate() {
        List<DarkChessStruct.DarkChessActionStruct> keyCollect = new List<DarkChessStruct.DarkChessActionStruct>(currentBrenchScores.Keys);
        foreach (var key in keyCollect) {
            if (key.type == DarkChessStruct.DarkChessActionStruct.ActionType.Attack)
                currentBrenchScores[key] += chessWeights[key.targetGrid.chessType];
        }
        var list = currentBrenchScores.ToList();
        // Sorts descending.
        list.Sort((x, y) => y.Value.CompareTo(x.Value));

        bestAction = list.First().Key;

        myBestAction = bestAction;


        finished = true;
    }

    /// <summary>
    /// Swaps Black and Red; any other color, such as Neutral, is returned unchanged.
    /// </summary>
    public DarkChessColor ChangeColor(DarkChessColor color) {
        if (color == DarkChessColor.Black)
            color = DarkChessColor.Red;
        else if (color == DarkChessColor.Red)
            color = DarkChessColor.Black;
        return color;
    }

    /// <summary>
    /// Works on a copy, so the ply's stored board stays untouched for the sibling actions still
    /// queued. Without cheat, a flip also sets its selected grid to Lock.
    /// </summary>
    public void SaveAndCalculate(DarkChessColor color) {
        currentMemory = new DarkChessStruct.AIMemoryStruct(stackMemory.Peek());

        currentActions = stackAction.Peek();
        action = currentActions.Dequeue();
        currentMemory.ExecuteAction(action);

        if (action.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip && !cheat)
            action.selectedGrid.SetState(DarkChessStruct.DarkChessGridStruct.GridState.Lock);
    }
    /// <summary>
    /// Acts only at the root, without cheat, and once the root map has entries. The first pass that
    /// finds a flip already in the map caches that flip's score. After that, each further root flip
    /// is stored with the cached score and its path entry is popped, and the caller skips it.
    /// Because 0 means not cached, a cached score of exactly 0 makes the lookup run again.
    /// </summary>
    bool SkipFlipCalcuation() {
        bool skip = false;
        if (action.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip && depth == 0 && !cheat && currentBrenchScores.Count > 0) {
            if (flipScore == 0f) {
                DarkChessStruct.DarkChessActionStruct newAction = DarkChessStruct.DarkChessActionStruct.Null;
                foreach (var actTuple in currentBrenchScores) {
                    if (actTuple.Key.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip) {
                        newAction = actTuple.Key;
                        break;
                    }

                }

                if (newAction.type == DarkChessStruct.DarkChessActionStruct.ActionType.Flip) {
                    flipScore = currentBrenchScores[newAction];
                }
            }
            else {
                currentBrenchScores.Add(action, flipScore);
                PassAndNext();
                skip = true;
            }
        }
        return skip;
    }

    /// <summary>
    /// Removes the current action from the path without writing a backed-up score.
    /// </summary>
    void PassAndNext() {
        stackBrenchs.Pop();
    }

    /// <summary>
    /// Descends into the position just produced: it toggles theColor, pushes the board and queues
    /// the replies. Plies below the root never include flips, and the opponent's plies consider
    /// attacks only.
    /// </summary>
    void GoForward(DarkChessColor color) {
        theColor = ChangeColor(theColor);
        stackMemory.Push(currentMemory);
        if (theColor == color)
            currentActions = GetAllActions(theColor, currentMemory, false, true, true);
        else
            currentActions = GetAllActions(theColor, currentMemory, false, false, true);
        stackAction.Push(currentActions);
        stackBrenchScores.Push(new Dictionary<DarkChessStruct.DarkChessActionStruct, float>());
    }
    bool hasNextAction() {
        return stackAction.Peek().Count > 0;
    }

    /// <summary>
    /// Undoes GoForward's board push, action push and color toggle; UpdateBrench pops the score map
    /// separately.
    /// </summary>
    void GoBack() {
        theColor = ChangeColor(theColor);
        stackMemory.Pop();
        stackAction.Pop();
    }
    /// <summary>
    /// Backs up a finished ply: the max of its map on the searching color's ply, the min on the
    /// opponent's, or the last board's score if the map is empty. The result replaces the parent
    /// entry for the action on top of the path. At the root the path is empty, so the root map
    /// stays in currentBrenchScores.
    /// </summary>
    void UpdateBrench(DarkChessColor color) {
        float score_tmp = currentMemory.scores[color];
        currentBrenchScores = stackBrenchScores.Pop();
        if (currentBrenchScores.Count > 0) {
            if (theColor == color)
                score_tmp = currentBrenchScores.Values.Max();
            else
                score_tmp = currentBrenchScores.Values.Min();
        }

        if (stackBrenchs.Count > 0) {
            DarkChessStruct.DarkChessActionStruct brench = stackBrenchs.Pop();
            stackBrenchScores.Peek()[brench] = score_tmp;

        }
    }
    /// <summary>
    /// Scans grids in index order. A face-down grid gives a flip whose source and target are the
    /// same grid, and a face-up piece of color gives the moves and attacks from SearchRoute,
    /// filtered by the three flags.
    /// </summary>
    Queue<DarkChessStruct.DarkChessActionStruct> GetAllActions(DarkChessColor color, DarkChessStruct.AIMemoryStruct memory, bool flip, bool move, bool attack) {
        Queue<DarkChessStruct.DarkChessActionStruct> actions = new Queue<DarkChessStruct.DarkChessActionStruct>();
        for (int i = 0; i < memory.grids.Length; i++) {
            if (memory.grids[i].isBack && flip) {
                actions.Enqueue(new DarkChessStruct.DarkChessActionStruct(
                    DarkChessStruct.DarkChessActionStruct.ActionType.Flip, memory.grids[i], memory.grids[i]));
            }
            else if (memory.grids[i].isFront) {
                if (memory.grids[i].chessType.type != DarkChessStruct.DarkChessTypeStruct.ChessType.None) {
                    if (memory.grids[i].chessType.color == color) {
                        var route = memory.SearchRoute(memory.grids[i]);
                        foreach (var key in route.Keys) {
                            if (key == DarkChessStruct.DarkChessActionStruct.ActionType.Move && move) {
                                foreach (var grid in route[key]) {
                                    actions.Enqueue(new DarkChessStruct.DarkChessActionStruct(DarkChessStruct.DarkChessActionStruct.ActionType.Move
                                        , memory.grids[i], grid));
                                }
                            }

                            if (key == DarkChessStruct.DarkChessActionStruct.ActionType.Attack && attack) {
                                foreach (var grid in route[key]) {
                                    actions.Enqueue(new DarkChessStruct.DarkChessActionStruct(DarkChessStruct.DarkChessActionStruct.ActionType.Attack
                        , memory.grids[i], grid));
                                }
                            }
                        }
                    }
                }
            }
        }
        return actions;
    }

    /// <summary>
    /// Empties the stacks only; StartInit resets timer, theColor, flipScore and
    /// currentBrenchScores, so Run calls Clear and then StartInit.
    /// </summary>
    public void Clear() {
        depth = 0;
        stackMemory.Clear();
        stackAction.Clear();
        stackMaxScore.Clear();

        stackBrenchs.Clear();
        stackBrenchScores.Clear();
    }
    /// <summary>
    /// Resets finished; the returned action stays the same until a later search overwrites it.
    /// </summary>
    public DarkChessStruct.DarkChessActionStruct GetResult() {
        finished = false;
        return myBestAction;

    }

    public override void Run() {
        Clear();
        StartInit(myColor, myMemory);
        AlgorithmMain(myColor, myDepthMax, myMemory);
    }
}
