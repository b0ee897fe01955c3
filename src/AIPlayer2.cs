/*
 * Drives a computer opponent for dark chess, where pieces start face down and are flipped, moved
 * or used to attack. While the player still has no color, its turn flips a random face-down grid;
 * once it has a color, its turn starts a coroutine that runs a depth-limited minimax search over
 * cloned AIMemory boards, spread over several frames, and stores the chosen action in
 * myBestAction. The thinking coroutine waits for that action, pauses, replays it on the live grids
 * through the inherited flip, move and attack handlers, and ends the turn through judgement.
 * StopAIPlayer cancels both coroutines, and ForceAIMove plays the ready action, or else the first
 * legal one, so a turn can be cut short.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AIPlayer2 : DarkChessPlayer
{

    /// <summary>
    /// Live board. Its Grids array is indexed by gridID, which is how actions found on simulated
    /// grids are mapped back to real grids.
    /// </summary>
    [SerializeField]
    private DarkChessGameManager manager;

    /// <summary>
    /// Positional weight for each grid, filled by GridWeightInit: 0 inside, -5 on an edge row or
    /// column, -10 at a corner.
    /// </summary>
    [SerializeField]
    private Dictionary<DarkChessGrid, int> gridWeights;

    /// <summary>
    /// Value of each chess type. It is passed into every AIMemory and also added to root Attack
    /// scores as the value of the captured piece.
    /// </summary>
    private Dictionary<DarkChessType, float> chessWeights;

    /// <summary>
    /// When true, flipped grids are not locked in simulated boards, and the root level does not
    /// reuse a cached flip score.
    /// </summary>
    public bool cheat;

    /// <summary>
    /// Sets how many search iterations run between frame yields. Values of 1 or less are raised to
    /// 2 and written back to the field, so at least two iterations run per frame.
    /// </summary>
    public int ThinkingCycleSpeed{
        get{
            if(thinkingCycleSpeed <= 1){
                thinkingCycleSpeed = 2;
            }
            return thinkingCycleSpeed;
        }
    }

    private Coroutine aiCoroutine;

    private Coroutine searchCoroutine;

    [SerializeField]
    private int thinkingCycleSpeed = 5;

    [SerializeField]
    private UILabel label;

    /// <summary>
    /// Search depth in turns for both sides. Thinking doubles it, so 2 gives four plies.
    /// </summary>
    public int mDepth = 2;

    /// <summary>
    /// Result slot written by TestMoveSync and read by Thinking and ForceAIMove. ExecuteBestAction
    /// and ForceAIMove reset it to null.
    /// </summary>
    private DarkChessAction myBestAction;

    public GameObject AIHalo;

    private Queue<float> CountSpeed = new Queue<float>();

    #region ************** AIInit **************
    /// <summary>
    /// Assigns Neutral straight to pColor because SetColor ignores Neutral. This makes the next
    /// AITurn take the ForceStart path.
    /// </summary>
    public void AIInit()
    {
        pColor = DarkChessColor.Neutral;
        UnshowAIHalo();
        GridWeightInit();
        ChessWeightInit();
    }
    #endregion

    /// <summary>
    /// Make the AI show the halo
    /// </summary>
    ///
    /// <param name="action">AI's chosen action</param>
    public IEnumerator ShowAIHalo(DarkChessAction action)
    {
        ///<delay>
        float time = 0.0f;
        // Accumulates frame time until about 0.3 seconds have passed before the halo appears.
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            yield return null;
        }
        ///</delay>

        Transform t = manager.Grids[action.targetGrid.gridID].transform;
        // Places the halo on the grid the action ended on.
        AIHalo.transform.localPosition = t.localPosition;
        AIHalo.SetActive(true);
    }

    public void UnshowAIHalo()
    {
        AIHalo.SetActive(false);
    }

    #region ************** ForceStart **************
    /// <summary>
    /// Picks random indexes until it finds a face-down grid, so at least one face-down grid must
    /// exist for the loop to end.
    /// </summary>
    public void ForceStart()
    {
        System.Random r = new System.Random();
        int index = r.Next(manager.Grids.Length);
        while (!manager.Grids[index].isBack)
        {
            index = r.Next(manager.Grids.Length);
        }
        // A flip passes the same grid as both selected and target, matching how GetAllActions
        // builds FlipAction.
        flip.Invoke2(manager.Grids[index].darkChessGrid, manager.Grids[index].darkChessGrid);
        judgement.EndTurn(this,manager.Grids[index].gameObject);
    }
    #endregion

    #region ************** SetColor **************
    /// <summary>
    /// Ignores Neutral, so a color, once set, can only be replaced by Black or Red.
    /// </summary>
    public override void SetColor(DarkChessColor color)
    {
        if (color != DarkChessColor.Neutral)
        {
            base.SetColor(color);
        }
    }
    #endregion

    #region ************** GoChess **************
    public override void GoChess()
    {
        // Clears the halo left by the AI's previous move before thinking again.
        UnshowAIHalo();
        AITurn();
    }
    #endregion

    #region ************** GridWeightInit **************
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
        // Assumes rows of 8 grids and rows 0 to 3. For example, i=0 gives (0,0) and weight -10,
        // i=9 gives (1,1) and 0, and i=24 gives (0,3) and -10.
        for (int i = 0; i < manager.Grids.Length; i++)
        {
            gridWeights.Add(manager.Grids[i].darkChessGrid, 0);
            GridPos gp = new GridPos(i % 8, i / 8);
            if (gp.x == 0 || gp.x == 7)
            {
                gridWeights[manager.Grids[i].darkChessGrid] -= 5;
            }
            if (gp.y == 0 || gp.y == 3)
            {
                gridWeights[manager.Grids[i].darkChessGrid] -= 5;
            }
        }
    }
    #endregion

    #region ************** ChessWeightInit **************
    public void ChessWeightInit()
    {
        chessWeights = new Dictionary<DarkChessType, float>();
        // Each rank from soldier up to king is worth one more than twice the rank below (1, 3, 7,
        // 15, 31, 63). Cannons get 30, and both colors use the same values.
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackKing"), 63.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSi"), 31.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackShun"), 15.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCar"), 7.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackHorse"), 3.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackSoilder"), 1.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("BlackCannon"), 30.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedKing"), 63.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSi"), 31.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedShun"), 15.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCar"), 7.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedHorse"), 3.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedSoilder"), 1.0f);
        chessWeights.Add(ChessTypeFactory.CreateChessType("RedCannon"), 30.0f);
    }
    #endregion

    #region ************** AITurn **************
    public void AITurn()
    {
        // Cancels any running search first, so two searches never race to write myBestAction.
        StopAIPlayer();

        if (pColor == DarkChessColor.Neutral)
        {
            ForceStart();
        }
        else if (pColor == judgement.ColorTurn)
        {
            // Searches only when it is this player's color's turn. Otherwise the call does
            // nothing.
            aiCoroutine = StartCoroutine(Thinking(mDepth));
        }
    }
    #endregion

    #region ************** Thinking **************
    IEnumerator Thinking(int depth)
    {
        yield return null;

        // Searches mDepth*2 plies from a snapshot of the live board. Yielding the Coroutine
        // suspends Thinking until TestMoveSync returns.
        yield return searchCoroutine = StartCoroutine(TestMoveSync(pColor, depth * 2, new AIMemory(manager.Grids, chessWeights)));

        while(myBestAction == null){
            yield return null;
        };

        // Short pause so the move does not land at the same moment the search ends.
        yield return new WaitForSeconds(0.5f);
        ExecuteBestAction(myBestAction);
    }
    #endregion



    /// <summary>
    /// AI executes the best action
    /// </summary>
    /// <param name="bestAction">the best action that AI found.</param>
    #region ************** ExecuteBestAction **************
    private void ExecuteBestAction(DarkChessAction bestAction,bool changeTurn = true)
    {
        if (bestAction != null)
        {
            switch (bestAction.name)
            {
                case "Flip":
                    // The action's grids belong to a simulated board, so each is swapped for the
                    // live grid with the same gridID.
                    flip.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Move":
                    move.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
                case "Attack":
                    attack.Invoke2(manager.Grids[bestAction.selectedGrid.gridID].darkChessGrid, manager.Grids[bestAction.targetGrid.gridID].darkChessGrid);
                    break;
            }
            Debug.Log(bestAction.selectedGrid.chessType + ", " + bestAction.targetGrid.chessType + " " + bestAction);

            StartCoroutine(ShowAIHalo(bestAction));
            // The live target grid is found again from its position and passed to judgement to end
            // the turn.
            judgement.EndTurn(this, manager.Grids[GridPos.PosToID(bestAction.targetGrid.pos)].gameObject);
        }
        else
        {
            // With no action found, falls back to the first legal action.
            ForceAIMove();
        }
        myBestAction = null;
    }
    #endregion

    #region ************** SetDifficulty **************
    public void SetDifficulty(int i)
    {
        mDepth = i;
    }
    #endregion

    /// <summary>
    /// Simulating AI's motion and judge scores
    /// </summary>
    /// <param name="color">current color</param>
    /// <param name="depthMax">total depth (usually is (int)Depth * 2)</param>
    /// <param name="memory">current memory</param>
    #region ************** TestMoveSync **************
    private IEnumerator TestMoveSync(DarkChessColor color, int depthMax, AIMemory memory)
    {

        // Yields once so the search begins on the next frame.
        yield return null;
        Debug.Log("============================");

        // The search is an iterative depth-first walk. Each level keeps a board in stackMemory, a
        // queue of untried actions in stackAction and a dictionary of action scores in
        // stackBrenchScores. stackBrenchs holds the actions on the current path.
        Stack<AIMemory> stackMemory = new Stack<AIMemory>();
        AIMemory currentMemory = new AIMemory(memory, chessWeights);
        stackMemory.Push(currentMemory);

        // Boards with more than 15 face-up pieces are searched at most 4 plies, whatever the
        // difficulty.
        if(currentMemory.GetFrontChess().Count > 15){
            depthMax = Mathf.Min(depthMax, 4);
        }

        Stack<Queue<DarkChessAction>> stackAction = new Stack<Queue<DarkChessAction>>();
        // CheckNullGrid empties the queue it is given, so the root actions are built a second time
        // for the stack.
        CheckNullGrid(GetAllActions(color, currentMemory, true, true, true));
        stackAction.Push(GetAllActions(color, currentMemory, true, true, true));

        Stack<float> stackMaxScore = new Stack<float>();
        stackMaxScore.Push(currentMemory.scores[color]);

        int timer = 0;

        // Counts the actions on the current path; the root level is depth 0. theColor is the side
        // to act at the current level.
        int depth = 0;
        DarkChessColor theColor = color;

        Stack<DarkChessAction> stackBrenchs = new Stack<DarkChessAction>();

        Stack<Dictionary<DarkChessAction, float>> stackBrenchScores = new Stack<Dictionary<DarkChessAction, float>>();

        stackBrenchScores.Push(new Dictionary<DarkChessAction, float>());

        Dictionary<DarkChessAction, float> currentBrenchScores = null;

        //Try to optimize the Flip action selection (very slow down)
        float flipScore = 0;

        float parentMaxScore;



        float t = Time.time;

        while (stackMemory.Count > 0)
        {
            timer++;
            // With a speed of 5, the search yields when timer is 4, 9, 14 and so on, once every
            // five iterations.
            if(timer % ThinkingCycleSpeed == (ThinkingCycleSpeed - 1)){
                yield return null;
            }
            if (stackAction.Peek().Count <= 0)
            { //All actions in this round have been executed
                // The root dictionary is popped last, so this break is reached only if the levels
                // become unbalanced. Normally the loop ends when stackMemory empties.
                if (stackBrenchScores.Count <= 0)
                { //Reach the top, stop
                    break;
                }
                else
                { //Return when no action to take, and ready to excute next action

                    // Falls back to the level's board value when none of its actions was scored.
                    float score = currentMemory.scores[color];
                    currentBrenchScores = stackBrenchScores.Pop();
                    if (currentBrenchScores.Count > 0)
                    {
                        // Levels where the AI acts take the best score; levels where the opponent
                        // acts take the worst.
                        if (theColor == color)
                        {
                            score = currentBrenchScores.Values.Max();
                        }
                        else
                        {
                            score = currentBrenchScores.Values.Min();
                        }
                    }

                    depth--;

                    if (stackBrenchs.Count > 0)
                    {
                        DarkChessAction brench = stackBrenchs.Pop();
                        // Replaces the provisional leaf score of the action that led to this level
                        // with the backed-up value.
                        stackBrenchScores.Peek()[brench] = score;
                    }

                    theColor = ChangeColor(theColor);
                    stackMemory.Pop();
                    stackAction.Pop();
                }
            }
            else
            { //For the current round, excute the action
                // Each action is tried on a fresh copy of the level's board, so sibling actions
                // all start from the same position.
                currentMemory = new AIMemory(stackMemory.Peek(), chessWeights);
                Queue<DarkChessAction> currentActions = stackAction.Peek();
                DarkChessAction action = currentActions.Dequeue();

                currentMemory.ExecuteAction(action);
                if (action.name == "Flip" && !cheat)
                {
                    // The flipped piece's identity is not really known yet, so unless cheating,
                    // the simulated grid is locked.
                    currentMemory.grids[action.selectedGrid.gridID].SetState(DarkChessGrid.GridState.Lock);
                }

                stackBrenchs.Push(action);
                currentBrenchScores = stackBrenchScores.Peek();

                // Scores are always read from the AI's color, whichever side just acted.
                float score_tmp = currentMemory.scores[color];

                //如果是一层翻棋，为了加速，懒得翻测试了
                if (action.name == "Flip" && depth == 0 && !cheat && currentBrenchScores.Count > 0)
                {
                    // At the root, the first flip after other scored actions caches the score of
                    // the earliest Flip already recorded. For example, if that flip scored 4,
                    // later root flips are recorded as 4 without expanding their subtrees. A
                    // cached score of exactly 0 is never reused.
                    if (flipScore == 0)
                    {
                        DarkChessAction recentFilpAction = null;
                        foreach (KeyValuePair<DarkChessAction, float> recentAction in currentBrenchScores)
                        {
                            if (recentAction.Key.name == "Flip")
                            {
                                recentFilpAction = recentAction.Key;
                                break;
                            }
                        }
                        if (recentFilpAction != null)
                        {
                            flipScore = currentBrenchScores[recentFilpAction];
                        }
                    }
                    else
                    {
                        currentBrenchScores.Add(action, flipScore);
                        stackBrenchs.Pop();
                        continue;
                    }
                }


                // Provisional leaf score. It is overwritten when the action's subtree is expanded
                // and returns.
                currentBrenchScores.Add(action, score_tmp);


                // At an opponent level, checks whether this reply already makes the parent worse
                // than the best of its siblings.
                if (stackBrenchScores.Count > 1 && theColor != color)
                {
                    // Building a Stack from another Stack enumerates it top first, so each copy is
                    // built from the reversed original to keep the same top.
                    Stack<Dictionary<DarkChessAction, float>> stackBrenchScoresTmp = new Stack<Dictionary<DarkChessAction, float>>(stackBrenchScores.Reverse());
                    stackBrenchScoresTmp.Pop();
                    Dictionary<DarkChessAction, float> parentBrenchScores = stackBrenchScoresTmp.Pop();

                    Stack<DarkChessAction> stackBrenchTmp = new Stack<DarkChessAction>(stackBrenchs.Reverse());
                    stackBrenchTmp.Pop();

                    DarkChessAction parent = stackBrenchTmp.Pop();

                    float parentScore = parentBrenchScores[parent];

                    // Removes the parent's own entry so that Max covers only its siblings.
                    parentBrenchScores.Remove(parent);

                    if(parentBrenchScores.Count>0){
                        parentMaxScore = parentBrenchScores.Values.Max();

                        // For example, with siblings at best 12 and this reply at 8, the parent
                        // can be worth at most 8. The parent is recorded as 8, and this reply's
                        // subtree is skipped, though the level's other replies are still tried.
                        if (parentMaxScore > score_tmp)
                        {
                            parentBrenchScores.Add(parent, score_tmp);
                            stackBrenchs.Pop();
                            continue;
                        }
                    }

                    // No cutoff, so the parent's earlier score is restored.
                    parentBrenchScores.Add(parent, parentScore);
                }

                depth++;

                // Allows depthMax plies. With depthMax 4, actions at depths 1 to 3 open a new
                // level, and the fourth action is scored as a leaf.
                if (depth < depthMax)
                { //Next round is ready

                    theColor = ChangeColor(theColor);

                    stackMemory.Push(currentMemory);

                    if (theColor == color)
                    {
                        // Below the root, only Attack actions are generated, neither flips nor
                        // moves, for either side.
                        currentActions = GetAllActions(theColor, currentMemory, false, false, true);
                    }
                    else
                    {
                        currentActions = GetAllActions(theColor, currentMemory, false, false, true);
                    }

                    stackAction.Push(currentActions);

                    stackBrenchScores.Push(new Dictionary<DarkChessAction, float>());

                }
                else
                {
                    // Leaf reached. It is undone from the path, and its provisional score stands.
                    depth--;
                    stackBrenchs.Pop();
                }
            }
        }

        // After the loop, currentBrenchScores holds the root level's scores, because that
        // dictionary is popped last.
        List<DarkChessAction> keys = new List<DarkChessAction>(currentBrenchScores.Keys);
        foreach(DarkChessAction k in keys){
            if(k.name == "Attack"){
                // Adds the captured piece's weight to root attacks, so capturing a king (63)
                // outranks a soldier (1) when board scores tie.
                currentBrenchScores[k] += chessWeights[k.targetGrid.chessType];
            }
        }


        List<KeyValuePair<DarkChessAction, float>> list = currentBrenchScores.ToList();
        list.Sort(delegate (KeyValuePair<DarkChessAction, float> x, KeyValuePair<DarkChessAction, float> y)
        {
            // This sorts in descending order of score.
            return y.Value.CompareTo(x.Value);
        });
        // The first entry after the descending sort is the highest score. On ties, the order
        // produced by List.Sort decides.
        DarkChessAction bestAction = list.First().Key;
        myBestAction = bestAction;
    }
    #endregion

    /// <summary>
    /// Empties the queue and logs each action whose selected or target grid has no live entry in
    /// manager.Grids.
    /// </summary>
    private void CheckNullGrid(Queue<DarkChessAction> queue){
        while(queue.Count >0){
            DarkChessAction d = queue.Dequeue();
            if(manager.Grids[d.selectedGrid.gridID] == null || manager.Grids[d.targetGrid.gridID] == null){
                UnityEngine.Debug.Log(d);
            }

        }
    }

    /// <summary>
    /// Change the AI's color to another one.
    /// </summary>
    /// <returns>changed AI's color</returns>
    /// <param name="color">Color.</param>
    #region ************** ChangeColor **************
    private DarkChessColor ChangeColor(DarkChessColor color)
    {
        // Any color other than Black, Neutral included, maps to Black.
        DarkChessColor colorChanged = DarkChessColor.Black;
        if (color == DarkChessColor.Black)
        {
            colorChanged = DarkChessColor.Red;
        }
        else
        {
            colorChanged = DarkChessColor.Black;
        }
        return colorChanged;
    }
    #endregion


    /// <summary>
    /// Adds small bonuses to Flip actions in actionScores and returns the same dictionary. Grids
    /// near the player's own cannons, or grids that could bring a hidden cannon into play, get
    /// +0.001, and grids in that set or next to opposing face-up cannons get +0.002.
    /// </summary>
    private Dictionary<DarkChessAction, float> SearchCannonFlip(Dictionary<DarkChessAction, float> actionScores, AIMemory memory, DarkChessColor color)
    {
        HashSet<DarkChessGrid> flipSet = new HashSet<DarkChessGrid>();

        HashSet<DarkChessGrid> chessSet;


        // Grids on a face-up own cannon's jump route that such a cannon could occupy without being
        // attacked.
        if ((chessSet = memory.FindChess(typeof(BlackCannon), DarkChessGrid.GridState.Front)).Count > 0 && color == DarkChessColor.Black)
        {
            foreach (DarkChessGrid c in chessSet)
            {
                HashSet<DarkChessGrid> jumpRoute = memory.GetJumpRoute(c.gridID);
                foreach (DarkChessGrid t in jumpRoute)
                {
                    if (!memory.WillBeAttack(t, ChessTypeFactory.CreateChessType("BlackCannon")))
                    {
                        flipSet.Add(t);
                    }
                }
            }
        }
        else if ((chessSet = memory.FindChess(typeof(RedCannon), DarkChessGrid.GridState.Front)).Count > 0 && color == DarkChessColor.Red)
        {
            foreach (DarkChessGrid c in chessSet)
            {
                HashSet<DarkChessGrid> jumpRoute = memory.GetJumpRoute(c.gridID);
                foreach (DarkChessGrid t in jumpRoute)
                {
                    if (!memory.WillBeAttack(t, ChessTypeFactory.CreateChessType("RedCannon")))
                    {
                        flipSet.Add(t);
                    }
                }
            }
        }


        // If own cannons are still face down, adds the jump routes of face-up opposing pieces that
        // a cannon of this color cannot attack.
        if (memory.Exist(typeof(BlackCannon), DarkChessGrid.GridState.Back) > 0 && color == DarkChessColor.Black)
        {
            HashSet<DarkChessGrid> frontChess = memory.GetFrontChess(DarkChessColor.Red);
            foreach (DarkChessGrid gp in frontChess)
            {
                if (!memory.WillBeAttack(gp, ChessTypeFactory.CreateChessType("BlackCannon")))
                {
                    flipSet.UnionWith(memory.GetJumpRoute(gp.gridID));
                }
            }
        }
        else if (memory.Exist(typeof(RedCannon), DarkChessGrid.GridState.Back) > 0 && color == DarkChessColor.Red)
        {
            HashSet<DarkChessGrid> frontChess = memory.GetFrontChess(DarkChessColor.Black);
            foreach (DarkChessGrid gp in frontChess)
            {
                if (!memory.WillBeAttack(gp, ChessTypeFactory.CreateChessType("RedCannon")))
                {
                    flipSet.UnionWith(memory.GetJumpRoute(gp.gridID));
                }
            }
        }
        Debug.Log(flipSet.Count);
        HashSet<DarkChessGrid> flipSetCopy = new HashSet<DarkChessGrid>(flipSet);
        HashSet<DarkChessGrid> neighbors = new HashSet<DarkChessGrid>();
        // Iterates a copy so that candidates can be removed from flipSet during the loop.
        foreach (DarkChessGrid p in flipSetCopy)
        {
            neighbors = memory.GetNeighbors(p.gridID);
            bool willAttack = false;
            foreach (DarkChessGrid g in neighbors)
            {
                willAttack = willAttack || memory.WillBeAttack(g);
            }
            // Drops a candidate when a RedCannon there would be attacked and at least one neighbor
            // is also under attack.
            if (memory.WillBeAttack(p, ChessTypeFactory.CreateChessType("RedCannon")) && willAttack)
            {
                flipSet.Remove(p);
            }
        }
        // Reads keys from a copy so that values in actionScores can be updated inside the loop.
        Dictionary<DarkChessAction, float> tmpActionScores = new Dictionary<DarkChessAction, float>(actionScores);
        foreach (DarkChessAction da in tmpActionScores.Keys)
        {
            if (da.name == "Flip" && flipSet.Contains(da.selectedGrid))
            {
                actionScores[da] = actionScores[da] + 0.001f;
            }
        }

        // Adds the neighbors of the opponent's face-up cannons, so a flip kept by the first pass
        // ends up +0.003 in total.
        if ((chessSet = memory.FindChess(typeof(BlackCannon), DarkChessGrid.GridState.Front)).Count > 0 && color != DarkChessColor.Black)
        {
            foreach (DarkChessGrid p in chessSet)
            {
                flipSet.UnionWith(memory.GetNeighbors(p.gridID));
            }
        }
        else if ((chessSet = memory.FindChess(typeof(RedCannon), DarkChessGrid.GridState.Front)).Count > 0 && color != DarkChessColor.Red)
        {
            foreach (DarkChessGrid p in chessSet)
            {
                flipSet.UnionWith(memory.GetNeighbors(p.gridID));
            }
        }

        Debug.Log(flipSet.Count);

        foreach (DarkChessAction da in tmpActionScores.Keys)
        {
            if (da.name == "Flip" && flipSet.Contains(da.selectedGrid))
            {
                actionScores[da] = actionScores[da] + 0.002f;
            }
        }
        return actionScores;
    }

    /// <summary>
    /// Get all the actions from a certain color memory.
    /// </summary>
    /// <returns>A queue of all actions.</returns>
    /// <param name="color">Color.</param>
    /// <param name="memory">Memory.</param>
    #region ************** GetAllActions **************
    //Make a queue with all actions which can be taken.
    private Queue<DarkChessAction> GetAllActions(DarkChessColor color, AIMemory memory, bool flip, bool move, bool attack)
    {
        // Actions are queued in grid index order, with flips first for each grid, because a
        // face-down grid is never also treated as a face-up piece.
        Queue<DarkChessAction> actions = new Queue<DarkChessAction>();
        for (int i = 0; i < memory.grids.Length; i++)
        {
            if (memory.grids[i].isBack && flip)
            {
                actions.Enqueue(new FlipAction(memory.grids[i], memory.grids[i]));
            }
            else if (memory.grids[i].isFront && memory.grids[i].chessType != null && memory.grids[i].chessType.color == color)
            {
                // SearchRoute returns target grids keyed by "Move" and "Attack". Keys with other
                // names are ignored.
                Dictionary<string, HashSet<DarkChessGrid>> route = memory.SearchRoute(memory.grids[i]);
                foreach (string s in route.Keys)
                {
                    if (s == "Move" && move)
                    {
                        foreach (DarkChessGrid g in route[s])
                        {
                            actions.Enqueue(new MoveAction(memory.grids[i], g));
                        }
                    }
                    if (s == "Attack" && attack)
                    {
                        foreach (DarkChessGrid g in route[s])
                        {
                            actions.Enqueue(new AttackAction(memory.grids[i], g));

                        }
                    }
                }
            }
        }
        return actions;
    }
    #endregion


    /// <summary>
    /// Forces the AI make a move.
    /// </summary>
    #region ************** ForceAIMove **************
    public void ForceAIMove()
    {
        // Stops the search first, so myBestAction cannot change while it is being read.
        StopAIPlayer();
        if(myBestAction != null){
            // A search that has already found its action plays it.
            ExecuteBestAction(myBestAction);
        }
        else{
            // Builds the actions from a fresh snapshot of the live board and takes the first in
            // grid order, without scoring.
            Queue<DarkChessAction> queues = GetAllActions(pColor, new AIMemory(manager.Grids, chessWeights), true, true, true);
            DarkChessAction action = queues.First();
            switch (action.name)
            {
                case "Flip":
                    flip.Invoke2(manager.Grids[action.selectedGrid.gridID].darkChessGrid, manager.Grids[action.targetGrid.gridID].darkChessGrid);
                    break;
                case "Move":
                    move.Invoke2(manager.Grids[action.selectedGrid.gridID].darkChessGrid, manager.Grids[action.targetGrid.gridID].darkChessGrid);
                    break;
                case "Attack":
                    attack.Invoke2(manager.Grids[action.selectedGrid.gridID].darkChessGrid, manager.Grids[action.targetGrid.gridID].darkChessGrid);
                    break;
            }
            Debug.Log("Do2");
        }

        myBestAction = null;
    }
    #endregion

    #region ************** StopAIPlayer **************
    /// <summary>
    /// Only stops the coroutines: the handles are kept and myBestAction is left as it is, so
    /// ForceAIMove can still play a finished result.
    /// </summary>
    public void StopAIPlayer()
    {
        if(aiCoroutine!=null){
            StopCoroutine(aiCoroutine);
        }
        if(searchCoroutine!=null){
            StopCoroutine(searchCoroutine);
        }
    }
    #endregion
}
