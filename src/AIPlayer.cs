/*
 * Picks and plays a computer opponent's turn in a dark-chess game, where the board holds both
 * face-down and face-up pieces. On the first turn its colour is still Neutral, so it flips a
 * random face-down grid. On later turns it starts the Thinking coroutine, which runs TestMoveSync
 * as a second coroutine; TestMoveSync searches future boards built as AIMemory objects and scores
 * each root action. The two coroutines share myBestAction: the search stores its final pick there,
 * and Thinking polls the field each frame, plays the pick through the flip, move or attack
 * handler, ends the turn and clears the field. After the search, SearchCannonFlip and RescoreMove
 * add small bonuses and penalties, and ties at the top are broken at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AIPlayer : DarkChessPlayer
{
    [SerializeField]
    private DarkChessGameManager manager;

    [SerializeField]
    private Dictionary<DarkChessGrid, int> gridWeights;

    /// <summary>
    /// Piece values by type. ChessWeightInit fills them, and the search score, the flip cost and
    /// the magnet term read them.
    /// </summary>
    private Dictionary<DarkChessType, float> chessWeights;

    /// <summary>
    /// Search depth in move pairs. Thinking doubles it into plies, so the default of 2 searches 4
    /// half-moves.
    /// </summary>
    public int mDepth = 2;

    [SerializeField]
    private int thinkingCycleSpeed = 5;

    /// <summary>
    /// When true, flips are played out on the search board like moves, instead of being scored by
    /// the flip heuristic.
    /// </summary>
    public bool cheat = false;

    /// <summary>
    /// Hand-off slot between TestMoveSync and Thinking. It is non-null only after the search has
    /// finished and before Thinking or StopAIPlayer uses it.
    /// </summary>
    private DarkChessAction myBestAction = null;

    public int ThinkingCycleSpeed
    {
        get
        {
            // Values of 1 or less are raised to 2 and stored back. The search takes timer modulo
            // this value, so 0 would divide by zero and 1 would yield on every step.
            if (thinkingCycleSpeed <= 1)
            {
                thinkingCycleSpeed = 2;
            }
            return thinkingCycleSpeed;
        }
    }

    /// <summary>
    /// At least one grid must be face-down, because the random retry loop runs until it lands on
    /// one. The flip names the same grid as both source and target.
    /// </summary>
    public void ForceStart()
    {
        System.Random rnd = new System.Random();
        int id = rnd.Next(manager.Grids.Length);
        while (!manager.Grids[id].isBack)
        {
            id = rnd.Next(manager.Grids.Length);
        }
        flip.Invoke2(manager.Grids[id].darkChessGrid, manager.Grids[id].darkChessGrid);
        judgement.EndTurn(this, manager.Grids[id].gameObject);
    }
    public override void SetColor(DarkChessColor color)
    {
        // This override ignores Neutral, so a colour that has been set is not cleared here. AIInit
        // resets the colour to Neutral by writing the field directly.
        if (color != DarkChessColor.Neutral)
        {
            base.SetColor(color);
        }
    }
    public override void GoChess()
    {
        AITurn();
    }

    public void AIInit()
    {
        // Resetting to Neutral makes the next AITurn take the random opening-flip path.
        pColor = DarkChessColor.Neutral;
        GridWeightInit();
        ChessWeightInit();
    }

    public void GridWeightInit()
    {
        if (gridWeights == null)
        {
            gridWeights = new Dictionary<DarkChessGrid, int>();
        }
        else
        {
            gridWeights.Clear();
        }
        // Grids run 8 to a row, so grid i is column i % 8 and row i / 8. Edge columns 0 and 7 and
        // edge rows 0 and 3 each cost 5. For example, grid 0 at (0,0) gets -10, grid 8 at (0,1)
        // gets -5 and grid 9 at (1,1) gets 0.
        for (int i = 0; i < manager.Grids.Length; ++i)
        {
            gridWeights.Add(manager.Grids[i].darkChessGrid, 0);
            GridPos tempPos = new GridPos(i % 8, i / 8);
            if (tempPos.x == 0 || tempPos.x == 7)
            {
                gridWeights[manager.Grids[i].darkChessGrid] -= 5;
            }
            if (tempPos.y == 0 || tempPos.y == 3)
            {
                gridWeights[manager.Grids[i].darkChessGrid] -= 5;
            }
        }
    }

    public void ChessWeightInit()
    {
        // Both colours get the same value for each rank. Later lookups use the chessType held by a
        // grid, so those instances must match these factory-made keys.
        chessWeights = new Dictionary<DarkChessType, float>();
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackKing"), 80);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSi"), 40);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackShun"), 20);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCar"), 10);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackHorse"), 5);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSoilder"), 1);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCannon"), 30);

        chessWeights.Add(ChessTypeFactory.CreateChessType("RedKing"), 80);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSi"), 40);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedShun"), 20);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCar"), 10);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedHorse"), 5);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSoilder"), 1);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCannon"), 30);
    }

    public void AITurn()
    {
        // Neutral means no colour has been given yet, so the opening move is a random flip. When
        // it is not this player's turn, nothing happens.
        if (pColor == DarkChessColor.Neutral)
        {
            ForceStart();
        }
        else if (pColor == judgement.ColorTurn)
        {
            this.StartCoroutine(Thinking(mDepth));
        }
        return;
    }

    IEnumerator Thinking(int depth)
    {
        // Waits one frame before starting the search.
        yield return null;

        DarkChessAction bestAction = null;

        StartCoroutine(TestMoveSync(pColor, depth * 2, new AIMemory(manager.Grids, chessWeights)));
        // The search sets interim picks back to null before each yield, so this loop ends only
        // when TestMoveSync stores its final choice.
        while (myBestAction == null)
        {
            yield return null;
        }

        bestAction = myBestAction;
        // Half-second pause before playing. If StopAIPlayer is called during this pause, it plays
        // the stored pick itself and stops this coroutine.
        yield return new WaitForSeconds(0.5f);

        if (bestAction != null)
        {
            switch (bestAction.name)
            {
                case "Flip":
                    flip.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Move":
                    move.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Attack":
                    attack.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
            }
            // Ends the turn with the game object of the target grid. For a flip, that is the
            // flipped grid itself.
            judgement.EndTurn(this, manager.Grids[GridPos.PosToID(bestAction.targetGrid.pos)].gameObject);
        }
        if (bestAction == null)
        {
            Debug.Log("bestAction is Null");
        }
        // Cleared so that next turn's polling loop waits for a new result.
        myBestAction = null;
    }

    /// <summary>
    /// Depth-first search without recursion. memories holds the board at each ply and actionStack
    /// holds the untried actions for that ply; the two are pushed and popped together. Only the
    /// root queue holds flips and moves, while deeper plies, played by alternating sides, try
    /// attacks only. Each root action gets one entry in actionScores, and every deeper board under
    /// it folds into that entry.
    /// </summary>
    IEnumerator TestMoveSync(DarkChessColor color, int depthMax, AIMemory memory)
    {
        DarkChessColor theColor = color;
        Stack<AIMemory> memories = new Stack<AIMemory>();
        Stack<Queue<DarkChessAction>> actionStack = new Stack<Queue<DarkChessAction>>();
        int depth = 0;
        memories.Push(memory);
        actionStack.Push(GetAllActions(theColor, memory, true, true, true));
        // The root action whose subtree is being explored.
        DarkChessAction brench = null;

        Dictionary<DarkChessAction, float> actionScores = new Dictionary<DarkChessAction, float>();

        float currentScore = 99;
        float maxScore = 0;
        int timer = 0;
        float flipScore = -1;

        while (memories.Count > 0)
        {
            // This ply has no actions left, so the search steps back one ply and gives the turn
            // back.
            if (actionStack.Peek().Count <= 0)
            {
                depth--;
                memories.Pop();
                actionStack.Pop();
                theColor = ChangeColor(theColor);
                continue;
            }
            AIMemory currentMemory = new AIMemory(memories.Peek(), chessWeights);
            Queue<DarkChessAction> currentAction = actionStack.Peek();
            DarkChessAction action = currentAction.Dequeue();
            // A flip is not played out, because the hidden piece is unknown. It is scored by the
            // flip heuristic and treated as a leaf: no board is pushed and the side to move does
            // not change.
            if (action.name == "Flip" && !cheat)
            {
                if (depth == 0)
                {
                    // All root flips start from the same board, so the heuristic is computed once
                    // and reused for each of them.
                    if (flipScore < 0)
                    {
                        currentScore = CalculateFlipAction(color, theColor, currentMemory);
                        flipScore = currentScore;
                    }
                    else
                    {
                        currentScore = flipScore;
                    }
                    brench = action;
                    actionScores.Add(brench, currentScore);
                }
                else
                {
                    currentScore = CalculateFlipAction(color, theColor, currentMemory);
                    actionScores[brench] = (actionScores[brench] * depth + currentScore * 0.8f) / (depth + 1);
                }
                timer++;
            }
            else
            {
                currentMemory.ExecuteAction(action);
                // The board is always scored for the AI's own colour, whichever side just moved.
                currentScore = currentMemory.GetScore(color);
                if (depth == 0)
                {
                    brench = action;
                    actionScores.Add(brench, currentScore);
                }
                else
                {
                    // Running average for the branch, with deeper scores discounted by 0.8.
                    // Example: an entry of 1.0 at depth 1 and a new score of 2.0 give (1.0 * 1 +
                    // 2.0 * 0.8) / 2 = 1.3.
                    actionScores[brench] = (actionScores[brench] * depth + currentScore * 0.8f) / (depth + 1);
                }

                memories.Push(currentMemory);
                theColor = ChangeColor(theColor);
                // No queue is pushed at the last ply. The depth-limit check below removes that
                // board again at once, which keeps both stacks the same height.
                if (depth + 1 < depthMax)
                {
                    Queue<DarkChessAction> newAction = GetAllActions(theColor, currentMemory, false, false, true);
                    actionStack.Push(newAction);
                }
                depth++;
                // Every ThinkingCycleSpeed steps, the coroutine yields a frame so the search
                // spreads over several frames. The best-so-far found here is set back to null
                // before the yield, so Thinking never plays a partial result.
                if (timer % ThinkingCycleSpeed == ThinkingCycleSpeed - 1)
                {
                    maxScore = -99;
                    myBestAction = actionScores.Keys.First();
                    foreach (DarkChessAction act in actionScores.Keys)
                    {
                        if (actionScores[act] > maxScore)
                        {
                            myBestAction = act;
                            maxScore = actionScores[act];
                        }
                    }
                    myBestAction = null;
                    yield return null;
                }
                // A board at the depth limit is a leaf: it is removed at once and the side to move
                // is restored.
                if (depth >= depthMax)
                {
                    depth--;
                    memories.Pop();
                    theColor = ChangeColor(theColor);
                }
                timer++;
            }
        }
        Debug.Log("===============================================");
        // Position-based adjustments are added before the final choice. They are in thousandths or
        // smaller.
        actionScores = SearchCannonFlip(actionScores, memory, color);
        actionScores = RescoreMove(actionScores, memory, color);
        maxScore = -99;
        myBestAction = actionScores.Keys.First();
        List<DarkChessAction> actionList = new List<DarkChessAction>();
        foreach (DarkChessAction act in actionScores.Keys)
        {
            if (actionScores[act] > maxScore)
            {
                myBestAction = act;
                maxScore = actionScores[act];
            }
        }
        foreach (DarkChessAction act in actionScores.Keys)
        {
            // Every action within 0.000001 of the best score is collected, and one is picked at
            // random, so equal options can differ from game to game.
            if (Mathf.Abs(actionScores[act] - maxScore) < 0.000001f)
            {
                actionList.Add(act);
            }
        }

        myBestAction = actionList[UnityEngine.Random.Range(0, actionList.Count)];
    }

    /// <summary>
    /// Scores a flip for the AI as the ratio of its entry in currentMemory.scores to the
    /// opponent's, with the flip cost taken off whichever side is flipping. Example: own 100,
    /// opponent 50 and cost 6, with the AI flipping, give (100 - 6) / (50 + 1) = 1.84. The +1 keeps
    /// the denominator from being zero when the opponent's score is 0.
    /// </summary>
    private float CalculateFlipAction(DarkChessColor color, DarkChessColor theColor, AIMemory currentMemory)
    {
        float flipCost = CalculateFlipCost(theColor, currentMemory, mDepth);
        if (theColor == color)
        {
            return (currentMemory.scores[color] - flipCost) / (currentMemory.scores[ChangeColor(color)] + 1);
        }
        else
        {
            return (currentMemory.scores[color]) / (currentMemory.scores[ChangeColor(color)] - flipCost + 1);
        }
    }

    /// <summary>
    /// Black becomes Red, and every other value, Neutral included, becomes Black.
    /// </summary>
    private DarkChessColor ChangeColor(DarkChessColor color)
    {
        DarkChessColor newColor = DarkChessColor.Black;
        if (color == DarkChessColor.Black)
        {
            newColor = DarkChessColor.Red;
        }
        else
        {
            newColor = DarkChessColor.Black;
        }
        return newColor;
    }

    private Dictionary<DarkChessAction, float> RescoreMove(Dictionary<DarkChessAction, float> actionScores
        , AIMemory memory, DarkChessColor color)
    {
        // Loops over a copy of the keys so the scores can be rewritten during the loop.
        HashSet<DarkChessAction> actions = new HashSet<DarkChessAction>(actionScores.Keys);
        foreach (DarkChessAction act in actions)
        {
            // An action loses 0.1% of its score when its destination can be attacked by the moving
            // piece's type.
            if (memory.WillBeAttack(act.targetGrid, act.selectedGrid.chessType))
            {
                actionScores[act] *= 0.999f;
            }

            actionScores[act] += CalculateMagnet(act, memory);
        }

        return actionScores;
    }

    /// <summary>
    /// Small bonus for moving toward pieces this piece can capture and away from pieces that can
    /// capture it. Each face-up piece it can attack adds 0.0001 times that piece's value if the
    /// move closes the distance, and subtracts the same amount if the move opens it. Each face-up
    /// piece that can attack it subtracts 0.0001 times the mover's own value when closing and adds
    /// it when opening. Example: a Horse (5) stepping closer to a Soldier it can take and to a
    /// piece that can take it nets 0.0001 - 0.0005 = -0.0004.
    /// </summary>
    private float CalculateMagnet(DarkChessAction action, AIMemory memory)
    {
        if (action.name == "Flip" || action.selectedGrid.chessType.GetType() == typeof(BlackCannon)
            || action.selectedGrid.chessType.GetType() == typeof(RedCannon))
        {
            return 0;
        }
        HashSet<DarkChessGrid> hasCalculate = new HashSet<DarkChessGrid>();
        int oldDistance;
        float magnet = 0;
        for (int i = 0; i < memory.grids.Length; ++i)
        {
            // A face-up cell with no piece neither pulls nor pushes.
            if (memory.grids[i].chessType == null)
            {
                continue;
            }
            if (memory.grids[i].isFront && action.selectedGrid.chessType.canAttack(memory.grids[i].chessType))
            {
                hasCalculate.Add(memory.grids[i]);
                oldDistance = memory.Distance(action.selectedGrid, memory.grids[i]);

                // If the distance is the same before and after, nothing is added.
                if (oldDistance > memory.Distance(action.targetGrid, memory.grids[i]))
                {
                    magnet += 0.0001f * chessWeights[memory.grids[i].chessType];
                }
                else if (oldDistance < memory.Distance(action.targetGrid, memory.grids[i]))
                {
                    magnet -= 0.0001f * chessWeights[memory.grids[i].chessType];
                }
            }

            if (memory.grids[i].isFront && memory.grids[i].chessType.canAttack(action.selectedGrid.chessType))
            {
                hasCalculate.Add(memory.grids[i]);
                oldDistance = memory.Distance(action.selectedGrid, memory.grids[i]);

                if (oldDistance > memory.Distance(action.targetGrid, memory.grids[i]))
                {
                    magnet -= 0.0001f * chessWeights[action.selectedGrid.chessType];
                }
                else if (oldDistance < memory.Distance(action.targetGrid, memory.grids[i]))
                {
                    magnet += 0.0001f * chessWeights[action.selectedGrid.chessType];
                }
            }
        }
        return magnet;
    }

    /// <summary>
    /// Adds 0.001 to flips of grids a friendly cannon could use. These are squares on the jump
    /// routes of the AI's face-up cannons where a cannon would not be attacked. While one of its
    /// cannons is still face-down, they are also squares on jump routes from face-up enemy pieces
    /// that a cannon could not be attacked on. A grid is dropped if a cannon would be attacked
    /// there and a neighbour is also under attack. Flips next to a face-up enemy cannon then get a
    /// further 0.002.
    /// </summary>
    private Dictionary<DarkChessAction, float> SearchCannonFlip(Dictionary<DarkChessAction, float> actionScores, AIMemory memory, DarkChessColor color)
    {
        HashSet<DarkChessGrid> hasDistanceOne = new HashSet<DarkChessGrid>();

        HashSet<DarkChessGrid> jumpRouteMove;
        // These if / else if pairs choose the AI's own cannon colour: the Black branch runs only
        // for a Black AI and the Red branch only for a Red AI.
        if ((jumpRouteMove = memory.FindChess(typeof(BlackCannon), DarkChessGrid.GridState.Front)).Count > 0 &&
            color == DarkChessColor.Black)
        {
            foreach (DarkChessGrid gridFirstLevel in jumpRouteMove)
            {
                HashSet<DarkChessGrid> routeToDestnation = memory.GetJumpRoute(gridFirstLevel.gridID);
                foreach (DarkChessGrid go in routeToDestnation)
                {
                    if (!memory.WillBeAttack(go, ChessTypeFactory.CreateChessType("BlackCannon")))
                    {
                        hasDistanceOne.Add(go);
                    }
                }
            }
        }
        else if ((jumpRouteMove = memory.FindChess(typeof(RedCannon), DarkChessGrid.GridState.Front)).Count > 0 &&
            color == DarkChessColor.Red)
        {
            foreach (DarkChessGrid gridFirstLevel in jumpRouteMove)
            {
                HashSet<DarkChessGrid> routeToDestnation = memory.GetJumpRoute(gridFirstLevel.gridID);
                foreach (DarkChessGrid go in routeToDestnation)
                {
                    if (!memory.WillBeAttack(go, ChessTypeFactory.CreateChessType("RedCannon")))
                    {
                        hasDistanceOne.Add(go);
                    }
                }
            }
        }

        if (memory.Exist(typeof(BlackCannon), DarkChessGrid.GridState.Back) > 0 &&
            color == DarkChessColor.Black)
        {
            HashSet<DarkChessGrid> frontRedChess = memory.GetFrontChess(DarkChessColor.Red);
            foreach (DarkChessGrid go in frontRedChess)
            {
                if (!memory.WillBeAttack(go, ChessTypeFactory.CreateChessType("BlackCannon")))
                {
                    hasDistanceOne.UnionWith(memory.GetJumpRoute(go.gridID));
                }
            }
        }
        else if (memory.Exist(typeof(RedCannon), DarkChessGrid.GridState.Back) > 0 &&
            color == DarkChessColor.Red)
        {
            HashSet<DarkChessGrid> frontBlackChess = memory.GetFrontChess(DarkChessColor.Black);
            foreach (DarkChessGrid go in frontBlackChess)
            {
                if (!memory.WillBeAttack(go, ChessTypeFactory.CreateChessType("RedCannon")))
                {
                    hasDistanceOne.UnionWith(memory.GetJumpRoute(go.gridID));
                }
            }
        }

        Debug.Log(hasDistanceOne.Count);
        // Loops over a copy so grids can be removed from the original set.
        HashSet<DarkChessGrid> hasDistanceOneCopy = new HashSet<DarkChessGrid>(hasDistanceOne);
        HashSet<DarkChessGrid> temp = new HashSet<DarkChessGrid>();
        foreach (DarkChessGrid gd in hasDistanceOneCopy)
        {
            temp = memory.GetNeighbors(gd.gridID);
            bool has = false;
            foreach (DarkChessGrid t in temp)
            {
                has = has || memory.WillBeAttack(t);
            }
            // The enum name plus "Cannon" gives the factory name; for example, Red gives
            // "RedCannon".
            if (memory.WillBeAttack(gd, ChessTypeFactory.CreateChessType(color + "Cannon")) && has)
            {
                hasDistanceOne.Remove(gd);
            }
        }

        // Copy of the scores, so the originals can be written while their keys are being
        // enumerated.
        Dictionary<DarkChessAction, float> actionScoresCopy = new Dictionary<DarkChessAction, float>(actionScores);

        foreach (DarkChessAction act in actionScoresCopy.Keys)
        {
            if (act.name == "Flip" && hasDistanceOne.Contains(act.selectedGrid))
            {
                actionScores[act] += 0.001f;
            }
        }

        // The 0.002 goes only to squares next to an enemy cannon.
        hasDistanceOne.Clear();
        // The tests are reversed here: a Black cannon counts only for a Red AI, and a Red cannon
        // only for a Black AI.
        if ((jumpRouteMove = memory.FindChess(typeof(BlackCannon), DarkChessGrid.GridState.Front)).Count > 0 &&
            color != DarkChessColor.Black)
        {
            foreach (DarkChessGrid gridFirstLevel in jumpRouteMove)
            {
                hasDistanceOne.UnionWith(memory.GetNeighbors(gridFirstLevel.gridID));
            }
        }
        else if ((jumpRouteMove = memory.FindChess(typeof(RedCannon), DarkChessGrid.GridState.Front)).Count > 0 &&
            color != DarkChessColor.Red)
        {
            foreach (DarkChessGrid gridFirstLevel in jumpRouteMove)
            {
                hasDistanceOne.UnionWith(memory.GetNeighbors(gridFirstLevel.gridID));
            }
        }

        Debug.Log(hasDistanceOne.Count);
        foreach (DarkChessAction act in actionScoresCopy.Keys)
        {
            if (act.name == "Flip" && hasDistanceOne.Contains(act.selectedGrid))
            {
                actionScores[act] += 0.002f;
            }
        }

        return actionScores;
    }
    /// <summary>
    /// Builds one side's candidate actions in grid-index order. A face-down grid gives a flip onto
    /// itself when flips are allowed, and is skipped otherwise. A face-up grid holding a piece of
    /// the given colour gives one move or attack per destination that SearchRoute lists under
    /// "Move" or "Attack", subject to the flags.
    /// </summary>
    private Queue<DarkChessAction> GetAllActions(DarkChessColor color, AIMemory memory, bool flip, bool move, bool attack)
    {
        Queue<DarkChessAction> actions = new Queue<DarkChessAction>();

        for (int i = 0; i < memory.grids.Length; ++i)
        {
            if (memory.grids[i].isBack && flip)
            {
                actions.Enqueue(new FlipAction(memory.grids[i], memory.grids[i]));
                continue;
            }
            else
            {
                if (memory.grids[i].isFront)
                {
                    if (memory.grids[i].chessType == null)
                    {
                        continue;
                    }
                    if (memory.grids[i].chessType.color == color)
                    {
                        Dictionary<string, HashSet<DarkChessGrid>> route = memory.SearchRoute(memory.grids[i]);
                        foreach (string se in route.Keys)
                        {
                            if (se == "Move" && move)
                            {
                                foreach (DarkChessGrid des in route[se])
                                {
                                    actions.Enqueue(new MoveAction(memory.grids[i], des));
                                }
                            }
                            if (se == "Attack" && attack)
                            {
                                foreach (DarkChessGrid des in route[se])
                                {
                                    actions.Enqueue(new AttackAction(memory.grids[i], des));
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
    /// Estimates what a flip could cost the side of the given colour. It gathers every grid that
    /// some face-up enemy piece can attack, sorts the values of the pieces there from low to high
    /// and adds up the cheapest min(depthMax, count). Example: attacked values 40, 1 and 5 with
    /// depthMax 2 sort to 1, 5, 40 and give 6. A grid counts once even if several enemies threaten
    /// it.
    /// </summary>
    private float CalculateFlipCost(DarkChessColor color, AIMemory memory, int depthMax)
    {
        DarkChessColor enemy = ChangeColor(color);
        HashSet<DarkChessGrid> frontGrids = memory.GetFrontChess(enemy);
        HashSet<DarkChessGrid> hasBeenArackedGrids = new HashSet<DarkChessGrid>();
        foreach (DarkChessGrid grid in frontGrids)
        {
            hasBeenArackedGrids.UnionWith(memory.SearchRoute(grid)["Attack"]);
        }

        float[] scores = new float[hasBeenArackedGrids.Count];
        int k = 0;
        foreach (DarkChessGrid g in hasBeenArackedGrids)
        {
            scores[k++] = chessWeights[g.chessType];
        }
        Array.Sort(scores);
        float totalLow = 0;
        k = 0;
        while (k < Mathf.Min(depthMax, scores.Length))
        {
            totalLow += scores[k];
            k++;
        }
        return totalLow;
    }
    /// <summary>
    /// Cuts the AI's thinking short. If the search has already finished, it plays the stored pick;
    /// then it stops every coroutine on this component, including Thinking and TestMoveSync. With
    /// no stored pick, it only writes the log entry and makes no move.
    /// </summary>
    public void StopAIPlayer()
    {
        if (myBestAction != null)
        {
            switch (myBestAction.name)
            {
                case "Flip":
                    flip.Invoke2(manager.Grids[myBestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[myBestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Move":
                    move.Invoke2(manager.Grids[myBestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[myBestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Attack":
                    attack.Invoke2(manager.Grids[myBestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[myBestAction.targetGrid.gridID].darkChessGrid);
                    break;
            }
            judgement.EndTurn(this, manager.Grids[GridPos.PosToID(myBestAction.targetGrid.pos)].gameObject);
        }
        if (myBestAction == null)
        {
            Debug.Log("bestAction is Null");
        }
        this.StopAllCoroutines();
    }
}
