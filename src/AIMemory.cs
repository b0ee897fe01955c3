/*
 * Keeps a private copy of a dark chess board, with per-color piece weights and score sums, so an
 * AI can try actions on it and query it. Each constructor builds new grid objects from its source
 * and copies the weight table. It then sums the weights into scores, so changing grids here leaves
 * the source grid objects unchanged. ExecuteAction applies a Flip, Move or Attack and records it,
 * and Undo reverses that one recorded action, restoring a captured piece and its weight. The query
 * methods all read the same grids array: counts and sets of pieces, odds over face-down pieces,
 * and the move and attack targets found on the 8 by 4 layout used by GetNeighbors and
 * GetJumpRoute.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIMemory
{

    static Dictionary<string, int> priority;

    static Dictionary<string, int> activity;

    static System.Predicate<DarkChessGrid> fn;

    /// <summary>
    /// Only the latest action is held, so Undo can reverse just one step, and it needs an
    /// ExecuteAction before it to have anything to read.
    /// </summary>
    private DarkChessAction lastAction;

    /// <summary>
    /// The piece type that stood on the target of the latest Attack, saved before AttackTo
    /// overwrites that square so Undo can put it back.
    /// </summary>
    private DarkChessType beAttackChess;


    /// <summary>
    /// Grid IDs, types and states are copied into new DarkChessGrid objects, and the weight table
    /// into a new dictionary; scores is computed last because GetAllTotalWeight reads both.
    /// </summary>
    public AIMemory(DarkChessGrid[] grids, Dictionary<DarkChessType, float> chessWeights)
    {
        this.grids = new DarkChessGrid[grids.Length];
        for (int i = 0; i < grids.Length; i++)
        {
            this.grids[i] = new DarkChessGrid(grids[i].gridID);
            this.grids[i].SetChessType(grids[i].chessType);
            this.grids[i].SetState(grids[i].State);
        }
        this.chessWeights = new Dictionary<DarkChessType, float>(chessWeights);
        this.scores = GetAllTotalWeight();
    }

    /// <summary>
    /// A behaviour with no darkChessGrid becomes an empty grid whose ID is its array index i, so
    /// the copy keeps the same length and order as the input.
    /// </summary>
    public AIMemory(DarkChessGridBehaviour[] grids, Dictionary<DarkChessType, float> chessWeights)
    {
        this.grids = new DarkChessGrid[grids.Length];
        for (int i = 0; i < grids.Length; i++)
        {
            this.grids[i] = new DarkChessGrid(grids[i].darkChessGrid == null ? i : grids[i].darkChessGrid.gridID);
            if (grids[i].darkChessGrid == null)
            {
                this.grids[i].SetChessType(null);
                this.grids[i].SetState(DarkChessGrid.GridState.Empty);
            }
            else
            {
                this.grids[i].SetChessType(grids[i].darkChessGrid.chessType);
                this.grids[i].SetState(grids[i].darkChessGrid.State);
            }
        }
        this.chessWeights = new Dictionary<DarkChessType, float>(chessWeights);
        this.scores = GetAllTotalWeight();
    }

    /// <summary>
    /// Copies the board of another memory but takes the weights from the parameter rather than from
    /// memory, and computes scores afresh from them.
    /// </summary>
    public AIMemory(AIMemory memory, Dictionary<DarkChessType, float> chessWeights)
    {
        grids = new DarkChessGrid[memory.grids.Length];
        for (int i = 0; i < memory.grids.Length; i++)
        {
            grids[i] = new DarkChessGrid(memory.grids[i].gridID);
            grids[i].SetChessType(memory.grids[i].chessType);
            grids[i].SetState(memory.grids[i].State);
        }
        this.chessWeights = new Dictionary<DarkChessType, float>(chessWeights);
        this.scores = GetAllTotalWeight();
    }

    public DarkChessGrid[] grids { get; private set; }

    public Dictionary<DarkChessType, float> chessWeights { get; private set; }

    public Dictionary<DarkChessColor, float> scores { get; private set; }
    

    /// <summary>
    /// Raises a soldier's weight as its side loses soldiers, but only while the opposing king is on
    /// the board, face up or down. Soldiers are counted on any non-empty grid. With the red king
    /// present and 3 black soldiers left, BlackSoilder gets 1 + (5 - 3) * 4 = 9; with all 5 it gets
    /// 1, with none 21. Only chessWeights changes; scores keeps the sums made with the earlier
    /// weights.
    /// </summary>
    private void UpdateChessWeights()
    {
        int blackSoilder = 0;
        int redSoilder = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack || grids[i].isFront)
            {
                if (grids[i].chessType.GetType() == typeof(BlackSoilder))
                {
                    blackSoilder++;
                }
                if (grids[i].chessType.GetType() == typeof(RedSoilder))
                {
                    redSoilder++;
                }
            }
        }

        if (this.Exist(typeof(RedKing)) > 0)
        {
            chessWeights[ChessTypeFactory.CreateChessType("BlackSoilder")] = 1 + (5 - blackSoilder) * 4;
        }
        else
        {
            chessWeights[ChessTypeFactory.CreateChessType("BlackSoilder")] = 1;
        }
        if (this.Exist(typeof(BlackKing)) > 0)
        {
            chessWeights[ChessTypeFactory.CreateChessType("RedSoilder")] = 1 + (5 - redSoilder) * 4;
        }
        else
        {
            chessWeights[ChessTypeFactory.CreateChessType("RedSoilder")] = 1;
        }
    }

    /// <summary>
    /// Counts pieces whose runtime type equals chessType exactly, face up or face down; the isEmpty
    /// test comes first so an empty grid's type is never read.
    /// </summary>
    public int Exist(System.Type chessType)
    {
        int count = 0;
        for(int i = 0; i < grids.Length; i++)
        {
            if(!grids[i].isEmpty && grids[i].chessType.GetType() == chessType)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Same count, limited to grids whose State equals state.
    /// </summary>
    public int Exist(System.Type chessType, DarkChessGrid.GridState state)
    {
        int count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (!grids[i].isEmpty && grids[i].State == state && grids[i].chessType.GetType() == chessType)
            {
                count += 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Dispatches on the action name; a name other than Flip, Move or Attack changes nothing on the
    /// board but is still recorded as lastAction.
    /// </summary>
    public void ExecuteAction(DarkChessAction action)
    {
        switch (action.name)
        {
            case "Flip":
                Flip(action.targetGrid.pos);
                break;
            case "Move":
                MoveTo(action.selectedGrid.pos, action.targetGrid.pos);
                break;
            case "Attack":
                // The captured type must be read here, before AttackTo replaces the target's
                // piece.
                beAttackChess = action.targetGrid.chessType;
                AttackTo(action.selectedGrid.pos, action.targetGrid.pos);
                break;
        }
        lastAction = action;
    }

    /// <summary>
    /// Reverses lastAction only. A flip is undone by setting the target back to Back, and a move by
    /// carrying the piece from target back to selected.
    /// </summary>
    public void Undo()
    {
        switch (lastAction.name)
        {
            case "Flip":
                grids[GridPos.PosToID(lastAction.targetGrid.pos)].SetState(DarkChessGrid.GridState.Back);
                break;
            case "Move":
                MoveTo(lastAction.targetGrid.pos, lastAction.selectedGrid.pos);
                break;
            case "Attack":
                // Moves the attacker back, then puts back the face-up piece that was captured and
                // its weight.
                MoveTo(lastAction.targetGrid.pos, lastAction.selectedGrid.pos);
                grids[GridPos.PosToID(lastAction.targetGrid.pos)].SetChessType(beAttackChess);
                grids[GridPos.PosToID(lastAction.targetGrid.pos)].SetState(DarkChessGrid.GridState.Front);
                scores[beAttackChess.color] += chessWeights[beAttackChess];
                break;
        }
    }

    /// <summary>
    /// Collects every face-down grid into a new set on each call.
    /// </summary>
    public HashSet<DarkChessGrid> GetBackChess()
    {
        HashSet<DarkChessGrid> hashset = new HashSet<DarkChessGrid>();

        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack)
            {
                hashset.Add(grids[i]);
            }
        }
        return hashset;
    }

    /// <summary>
    /// Face-up grids of one color only; face-down pieces are left out even when their hidden color
    /// matches.
    /// </summary>
    public HashSet<DarkChessGrid> GetFrontChess(DarkChessColor color)
    {
        HashSet<DarkChessGrid> hashset = new HashSet<DarkChessGrid>();

        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isFront && grids[i].chessType.color == color)
            {
                hashset.Add(grids[i]);
            }
        }
        return hashset;
    }

    /// <summary>
    /// Both Black and Red keys are added up front, so the result can be indexed by either color
    /// even when that side has no face-up piece.
    /// </summary>
    public Dictionary<DarkChessColor, HashSet<DarkChessGrid>> GetFrontChess()
    {
        Dictionary<DarkChessColor, HashSet<DarkChessGrid>> hashsets =
            new Dictionary<DarkChessColor, HashSet<DarkChessGrid>>();

        hashsets.Add(DarkChessColor.Black, new HashSet<DarkChessGrid>());
        hashsets.Add(DarkChessColor.Red, new HashSet<DarkChessGrid>());

        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isFront)
            {
                hashsets[grids[i].chessType.color].Add(grids[i]);
            }
        }
        return hashsets;
    }

    /// <summary>
    /// Sums the weight of every piece on the board, face up or face down, into its color. Each
    /// piece type present must be a key in chessWeights and each piece color must be Black or Red,
    /// or the dictionary access throws.
    /// </summary>
    public Dictionary<DarkChessColor, float> GetAllTotalWeight()
    {
        Dictionary<DarkChessColor, float> totalWeight = new Dictionary<DarkChessColor, float>();
        totalWeight.Add(DarkChessColor.Black, 0);
        totalWeight.Add(DarkChessColor.Red, 0);

        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i] != null && grids[i].chessType != null)
            {
                totalWeight[grids[i].chessType.color] += chessWeights[grids[i].chessType];
            }
        }
        return totalWeight;
    }

    /// <summary>
    /// Divides a side's weight by the other side's weight plus 1; the +1 keeps the divisor above
    /// zero when the opponent has nothing left. Black 30 against Red 19 gives 30 / 20 = 1.5. Any
    /// color other than Black is measured against Black.
    /// </summary>
    public float GetScore(DarkChessColor color)
    {
        float score = 0;
        if (color == DarkChessColor.Black)
        {
            score = scores[color] / (scores[DarkChessColor.Red] + 1);
        }
        else
        {
            score = scores[color] / (scores[DarkChessColor.Black] + 1);
        }
        return score;
    }

    /// <summary>
    /// The int is used directly as an index into grids, so this relies on grid IDs matching array
    /// positions.
    /// </summary>
    public void Flip(int target)
    {
        grids[target].Flip();
    }

    public void Flip(GridPos target)
    {
        Flip(GridPos.PosToID(target));
    }

    /// <summary>
    /// The target gets a new type made by the factory from the moving piece's name and is set face
    /// up, and the source is emptied. Whatever stood on the target is overwritten without touching
    /// scores, which is why captures go through AttackTo.
    /// </summary>
    public void MoveTo(int selected, int target)
    {
        grids[target].SetChessType(ChessTypeFactory.CreateChessType(grids[selected].chessType.name));
        grids[target].SetState(DarkChessGrid.GridState.Front);
        grids[selected].SetChessType(null);
        grids[selected].SetState(DarkChessGrid.GridState.Empty);
    }

    public void MoveTo(GridPos selected, GridPos target)
    {
        MoveTo(GridPos.PosToID(selected), GridPos.PosToID(target));
    }

    /// <summary>
    /// Subtracts the captured piece's weight from its color's score first, while the target still
    /// holds it, then moves the attacker as MoveTo does. The target must hold a piece.
    /// </summary>
    public void AttackTo(int selected, int target)
    {
        scores[grids[target].chessType.color] -= chessWeights[grids[target].chessType];
        grids[target].SetChessType(ChessTypeFactory.CreateChessType(grids[selected].chessType.name));
        grids[target].SetState(DarkChessGrid.GridState.Front);
        grids[selected].SetChessType(null);
        grids[selected].SetState(DarkChessGrid.GridState.Empty);
    }

    public void AttackTo(GridPos selected, GridPos target)
    {
        AttackTo(GridPos.PosToID(selected), GridPos.PosToID(target));
    }






    /// <summary>
    /// Tells whether a piece of chessType standing on grid could be taken. That holds when a
    /// face-up non-cannon on an adjacent grid can attack it. It also holds when a face-up cannon
    /// ends a jump route, with exactly one piece between it and grid. Whether one piece may take
    /// another is left to canAttack.
    /// </summary>
    public bool WillBeAttack(DarkChessGrid grid, DarkChessType chessType)
    {
        bool willBeAttack = false;
        HashSet<DarkChessGrid> hashset = GetNeighbors(grid.gridID);
        foreach (DarkChessGrid g in hashset)
        {
            if (g.isFront)
            {
                if (g.chessType.GetType() != typeof(BlackCannon) && g.chessType.GetType() != typeof(RedCannon))
                {
                    if (g.chessType.canAttack(chessType))
                    {
                        willBeAttack = true;
                        break;
                    }
                }
            }
        }
        hashset = GetJumpRoute(grid.gridID);
        foreach (DarkChessGrid g in hashset)
        {
            if (g.isFront)
            {
                if (g.chessType.GetType() == typeof(BlackCannon) || g.chessType.GetType() == typeof(RedCannon))
                {
                    if (g.chessType.canAttack(chessType))
                    {
                        willBeAttack = true;
                    }
                }
            }
        }
        return willBeAttack;
    }

    /// <summary>
    /// Same test for the piece already on grid; an empty or face-down grid returns false.
    /// </summary>
    public bool WillBeAttack(DarkChessGrid grid)
    {
        bool willBeAttack = false;
        HashSet<DarkChessGrid> hashset = GetNeighbors(grid.gridID);
        if (!grid.isFront)
        {
            return false;
        }
        foreach (DarkChessGrid g in hashset)
        {
            if (g.isFront)
            {
                if (g.chessType.GetType() != typeof(BlackCannon) && g.chessType.GetType() != typeof(RedCannon))
                {
                    if (g.chessType.canAttack(grid.chessType))
                    {
                        willBeAttack = true;
                        break;
                    }
                }
            }
        }
        hashset = GetJumpRoute(grid.gridID);
        foreach (DarkChessGrid g in hashset)
        {
            if (g.isFront)
            {
                if (g.chessType.GetType() == typeof(BlackCannon) || g.chessType.GetType() == typeof(RedCannon))
                {
                    if (g.chessType.canAttack(grid.chessType))
                    {
                        willBeAttack = true;
                    }
                }
            }
        }
        return willBeAttack;
    }

    /// <summary>
    /// Same filter as Exist with a state, but returns the matching grids instead of counting them.
    /// </summary>
    public HashSet<DarkChessGrid> FindChess(System.Type chessType, DarkChessGrid.GridState state)
    {
        HashSet<DarkChessGrid> hashset = new HashSet<DarkChessGrid>();
        for (int i = 0; i < grids.Length; i++)
        {
            if (!grids[i].isEmpty && grids[i].chessType.GetType() == chessType && grids[i].State == state)
            {
                hashset.Add(grids[i]);
            }
        }
        return hashset;
    }

    /// <summary>
    /// Fraction of face-down grids whose hidden piece is exactly type, read from the types this
    /// copy holds. With 10 face-down grids, 2 of them BlackCannon, the result is 0.2.
    /// </summary>
    public float GetProbability(System.Type type)
    {
        int total = 0;
        int count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack)
            {
                total += 1;
                if (grids[i].chessType.GetType() == type)
                {
                    count += 1;
                }
            }
        }
        // If no piece is face down, the probability is 0.
        return total == 0 ? 0 : (float)count / total;
    }

    /// <summary>
    /// Same ratio by color: 10 face-down grids with 4 red pieces among them give 0.4 for Red, and
    /// no face-down grid gives 0.
    /// </summary>
    public float GetProbablity(DarkChessColor color)
    {
        int total = 0;
        int count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack)
            {
                total += 1;
                if (grids[i].chessType.color == color)
                {
                    count += 1;
                }
            }
        }
        return total == 0 ? 0 : (float)count / total;
    }

    /// <summary>
    /// With 4 face-down grids, among them black pieces weighted 5 and 1, Black's value is 6 / 4 =
    /// 1.5.
    /// </summary>
    public float GetExpectValue(DarkChessColor color)
    {
        float total = 0;
        float expectvalue = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack)
            {
                total += 1;
                if (grids[i].chessType.color == color)
                {
                    expectvalue += chessWeights[grids[i].chessType];
                }
            }
        }
        // The summed weight of this color's face-down pieces divided by the number of all
        // face-down pieces, or 0 with none face down.
        return total == 0 ? 0 : expectvalue / total;
    }

    /// <summary>
    /// Manhattan distance in grid steps: (0,0) to (3,2) is 3 + 2 = 5.
    /// </summary>
    public int Distance(DarkChessGrid start, DarkChessGrid end)
    {
        return Mathf.Abs(start.pos.x - end.pos.x) + Mathf.Abs(start.pos.y - end.pos.y);
    }

    /// <summary>
    /// Up to four orthogonal neighbors, each added only when the step stays within x 0 to 7 and y 0
    /// to 3, so a corner grid gets two and an edge grid three.
    /// </summary>
    public HashSet<DarkChessGrid> GetNeighbors(int gridID)
    {
        HashSet<DarkChessGrid> hashset = new HashSet<DarkChessGrid>();

        GridPos pos = new GridPos(grids[gridID].pos);
        if (pos.y > 0)
        {
            hashset.Add(grids[GridPos.PosToID(pos.Down)]);
        }
        if (pos.y < 3)
        {
            hashset.Add(grids[GridPos.PosToID(pos.Up)]);
        }
        if (pos.x > 0)
        {
            hashset.Add(grids[GridPos.PosToID(pos.Left)]);
        }
        if (pos.x < 7)
        {
            hashset.Add(grids[GridPos.PosToID(pos.Right)]);
        }

        return hashset;
    }


    /// <summary>
    /// For each of the four directions, walks outward from gridID counting non-empty grids,
    /// face-down ones included. It keeps the second such grid, the one a cannon there could reach
    /// over a single screen. Going right from (0,0) with pieces at (2,0) and (4,0) yields (4,0). A
    /// direction holding fewer than two pieces adds nothing.
    /// </summary>
    public HashSet<DarkChessGrid> GetJumpRoute(int gridID)
    {
        HashSet<DarkChessGrid> hashset = new HashSet<DarkChessGrid>();

        GridPos pos = new GridPos(grids[gridID].pos);
        GridPos start;
        GridPos[] ops = new GridPos[] { new GridPos(1, 0), new GridPos(-1, 0), new GridPos(0, 1), new GridPos(0, -1) };
        int count = 0;
        for (int i = 0; i < ops.Length; i++)
        {
            start = pos;
            count = 0;
            // A step is taken only while the next position is still on the 8 by 4 board.
            while ((start + ops[i]).x >= 0 && (start + ops[i]).x < 8 && (start + ops[i]).y >= 0 && (start + ops[i]).y < 4)
            {
                start += ops[i];
                if (!grids[GridPos.PosToID(start)].isEmpty)
                {
                    count += 1;
                }
                if (count == 2)
                {
                    hashset.Add(grids[GridPos.PosToID(start)]);
                    break;
                }
            }

        }

        return hashset;
    }

    /// <summary>
    /// Always returns both Move and Attack keys, and an empty grid gives two empty sets. A cannon
    /// moves only onto empty neighbors and attacks only face-up grids on its jump routes. Other
    /// pieces move onto empty neighbors and attack face-up neighbors that canAttack accepts.
    /// Face-down grids are never targets.
    /// </summary>
    public Dictionary<string, HashSet<DarkChessGrid>> SearchRoute(DarkChessGrid grid)
    {
        Dictionary<string, HashSet<DarkChessGrid>> dict = new Dictionary<string, HashSet<DarkChessGrid>>();
        dict.Add("Move", new HashSet<DarkChessGrid>());
        dict.Add("Attack", new HashSet<DarkChessGrid>());
        if (grid.chessType != null)
        {
            HashSet<DarkChessGrid> neighbors = GetNeighbors(grid.gridID);
            if (grid.chessType.GetType() == typeof(RedCannon) || grid.chessType.GetType() == typeof(BlackCannon))
            {
                neighbors.RemoveWhere(x => !x.isEmpty);
                foreach (DarkChessGrid g in neighbors)
                {
                    if (g.isEmpty)
                    {
                        dict["Move"].Add(g);
                    }
                }
                HashSet<DarkChessGrid> jumproute = GetJumpRoute(grid.gridID);
                foreach (DarkChessGrid g in jumproute)
                {
                    if (g.isFront && grid.chessType.canAttack(g.chessType))
                    {
                        dict["Attack"].Add(g);
                    }
                }
            }
            else
            {
                foreach (DarkChessGrid g in neighbors)
                {
                    if (g.isEmpty)
                    {
                        dict["Move"].Add(g);
                    }
                    else if (g.isFront && grid.chessType.canAttack(g.chessType))
                    {
                        dict["Attack"].Add(g);
                    }
                }
            }
        }
        return dict;
    }

    /// <summary>
    /// Lists only face-up pieces, each followed by a comma and a space, and returns an empty string
    /// when none is face up.
    /// </summary>
    public override string ToString()
    {
        string log = string.Empty;
        for(int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isFront)
            {
                log += grids[i].chessType.name + " at " + grids[i].pos + ", ";
            }
        }
        return log;
    }
}
