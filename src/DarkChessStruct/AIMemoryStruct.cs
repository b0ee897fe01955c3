/*
 * Holds a copy of an 8 by 4 board for the search, together with each type's weight and a running
 * weighted total per colour. The constructors copy every grid from structs, scene behaviours or
 * another memory, copy the weight dictionary and sum the weights of non-empty grids into scores,
 * so face-down pieces count too. ExecuteAction applies a flip, move or attack to the copy, and
 * AttackTo subtracts the captured piece's weight. GetNeighbors, GetJumpRoute and SearchRoute list
 * the empty grids a piece may move to and the face-up grids it may capture; cannons capture only
 * over exactly one occupied grid.
 */
using System.Collections.Generic;

namespace DarkChessStruct
{
    /// <summary>
    /// As a struct with array and dictionary members, plain assignment shares the same grids and
    /// dictionaries between copies; the copy constructor is what gives an independent board.
    /// </summary>
    public struct AIMemoryStruct
    {
        public AIMemoryStruct(DarkChessGridStruct[] grids, Dictionary<DarkChessTypeStruct, float> chessWeights)
        {
            this.grids = new DarkChessGridStruct[grids.Length];
            for (int i = 0; i < grids.Length; i++)
            {
                this.grids[i] = new DarkChessGridStruct(grids[i].gridID);
                this.grids[i].SetChessType(grids[i].chessType);
                this.grids[i].SetState(grids[i].State);
            }
            this.chessWeights = new Dictionary<DarkChessTypeStruct, float>(chessWeights);
            scores = new Dictionary<DarkChessColor, float>();
            scores.Add(DarkChessColor.Black, 0);
            scores.Add(DarkChessColor.Red, 0);
            for (int i = 0; i < grids.Length; i++)
            {
                if (!grids[i].isEmpty)
                {
                    // Every non-empty grid must hold a Black or Red type present in chessWeights,
                    // or the dictionary lookup throws; face-down and locked grids are included in
                    // the sum.
                    scores[grids[i].chessType.color] += chessWeights[grids[i].chessType];
                }
            }
        }

        public AIMemoryStruct(DarkChessGridBehaviour[] gridBehaviors, Dictionary<DarkChessTypeStruct, float> chessWeights)
        {
            grids = new DarkChessGridStruct[gridBehaviors.Length];
            for (int i = 0; i < gridBehaviors.Length; i++)
            {
                // A behaviour without a grid becomes an empty grid whose ID is its array index.
                grids[i] = new DarkChessGridStruct(gridBehaviors[i].darkChessGrid == null ? i : gridBehaviors[i].darkChessGrid.gridID);
                if (gridBehaviors[i].darkChessGrid == null)
                {
                    grids[i].SetChessType(DarkChessTypeStruct.Null);
                    grids[i].SetState(DarkChessGrid.GridState.Empty);
                }
                else
                {
                    grids[i].SetChessType(gridBehaviors[i].darkChessGrid.chessType);
                    grids[i].SetState(gridBehaviors[i].darkChessGrid.State);
                }
            }
            this.chessWeights = new Dictionary<DarkChessTypeStruct, float>(chessWeights);
            scores = new Dictionary<DarkChessColor, float>();
            scores.Add(DarkChessColor.Black, 0);
            scores.Add(DarkChessColor.Red, 0);
            for (int i = 0; i < gridBehaviors.Length; i++)
            {
                if (!grids[i].isEmpty)
                {
                    // Only grids with a non-null darkChessGrid reach this line, since null ones
                    // were set Empty above.
                    scores[gridBehaviors[i].darkChessGrid.chessType.color] += chessWeights[DarkChessTypeStruct.CastChessType(gridBehaviors[i].darkChessGrid.chessType)];
                }
            }
        }
        public AIMemoryStruct (AIMemoryStruct memory)
        {
            grids = new DarkChessGridStruct[memory.grids.Length];
            for (int i = 0; i < memory.grids.Length; i++)
            {
                grids[i] = new DarkChessGridStruct(memory.grids[i].gridID);
                grids[i].SetChessType(memory.grids[i].chessType);
                grids[i].SetState(memory.grids[i].State);
            }
            chessWeights = new Dictionary<DarkChessTypeStruct, float>(memory.chessWeights);
            scores = new Dictionary<DarkChessColor, float>();
            scores.Add(DarkChessColor.Black, 0);
            scores.Add(DarkChessColor.Red, 0);
            // Scores are recomputed from the copied grids rather than copied from the source.
            for (int i = 0; i < grids.Length; i++)
            {
                if (!grids[i].isEmpty)
                {
                    scores[grids[i].chessType.color] += chessWeights[grids[i].chessType];
                }
            }
        }

        public DarkChessGridStruct[] grids
        {
            get;
            private set;
        }

        public Dictionary<DarkChessTypeStruct, float> chessWeights
        {
            get;
            private set;
        }

        public Dictionary<DarkChessColor, float> scores
        {
            get;
            private set;
        }

        /// <summary>
        /// Recomputes the totals from scratch without touching scores; after Flip, AttackTo or a
        /// MoveTo onto an empty grid, the two stay equal, since only AttackTo removes a piece.
        /// </summary>
        public Dictionary<DarkChessColor, float> GetAllTotalWeight()
        {
            Dictionary<DarkChessColor, float> dic = new Dictionary<DarkChessColor, float>();
            dic.Add(DarkChessColor.Black, 0);
            dic.Add(DarkChessColor.Red, 0);
            for (int i = 0; i < grids.Length; i++)
            {
                if (!grids[i].isEmpty)
                {
                    dic[grids[i].chessType.color] += chessWeights[grids[i].chessType];
                }
            }
            return dic;
        }

        public void ExecuteAction(DarkChessActionStruct action)
        {
            // A flip only uses targetGrid; a None action changes nothing.
            switch (action.type)
            {
                case DarkChessActionStruct.ActionType.Flip:
                    Flip(action.targetGrid.pos);
                    break;
                case DarkChessActionStruct.ActionType.Move:
                    MoveTo(action.selectedGrid.pos, action.targetGrid.pos);
                    break;
                case DarkChessActionStruct.ActionType.Attack:
                    AttackTo(action.selectedGrid.pos, action.targetGrid.pos);
                    break;
            }
        }

        public void Flip(GridPos pos)
        {
            // The piece type stays as it was, so the score is unchanged.
            grids[GridPos.PosToID(pos)].SetState(DarkChessGridStruct.GridState.Front);
        }
        public void MoveTo(GridPos start, GridPos end)
        {
            // The end grid is filled before the start grid is cleared, since clearing first would
            // lose the moving type. Scores are not adjusted, so the end grid is expected to be
            // empty. Calling setters on an element of the struct array changes that slot in place.
            grids[GridPos.PosToID(end)].SetState(DarkChessGridStruct.GridState.Front);
            grids[GridPos.PosToID(end)].SetChessType(grids[GridPos.PosToID(start)].chessType);
            grids[GridPos.PosToID(start)].SetState(DarkChessGridStruct.GridState.Empty);
            grids[GridPos.PosToID(start)].SetChessType(DarkChessTypeStruct.Null);
        }
        public void AttackTo(GridPos start, GridPos end)
        {
            // The captured piece's weight comes off its colour before its grid is overwritten;
            // capturing a piece weighing 7 lowers that colour's score by 7, and the attacker's
            // score stays the same.
            scores[grids[GridPos.PosToID(end)].chessType.color] -= chessWeights[grids[GridPos.PosToID(end)].chessType];
            grids[GridPos.PosToID(end)].SetState(DarkChessGridStruct.GridState.Front);
            grids[GridPos.PosToID(end)].SetChessType(grids[GridPos.PosToID(start)].chessType);
            grids[GridPos.PosToID(start)].SetState(DarkChessGridStruct.GridState.Empty);
            grids[GridPos.PosToID(start)].SetChessType(DarkChessTypeStruct.Null);
        }

        /// <summary>
        /// Returns copies of the grids, so changing them does not alter the board; every gridID
        /// differs, so no two face-up grids merge in the set.
        /// </summary>
        public HashSet<DarkChessGridStruct> GetFrontChess()
        {
            HashSet<DarkChessGridStruct> grids = new HashSet<DarkChessGridStruct>();
            for (int i = 0; i < this.grids.Length; i++)
            {
                if (this.grids[i].isFront)
                {
                    grids.Add(this.grids[i]);
                }
            }
            return grids;
        }

        /// <summary>
        /// The board is 8 grids wide (x 0 to 7) and 4 high (y 0 to 3): a corner such as ID 0 at (0,
        /// 0) gets 2 neighbours, an edge grid 3 and an inner grid 4.
        /// </summary>
        public HashSet<DarkChessGridStruct> GetNeighbors(int gridID)
        {
            HashSet<DarkChessGridStruct> neighbors = new HashSet<DarkChessGridStruct>();
            GridPos pos = new GridPos(grids[gridID].pos);
            if (pos.y > 0)
            {
                neighbors.Add(grids[GridPos.PosToID(pos.Down)]);
            }
            if (pos.y < 3)
            {
                neighbors.Add(grids[GridPos.PosToID(pos.Up)]);
            }
            if (pos.x > 0)
            {
                neighbors.Add(grids[GridPos.PosToID(pos.Left)]);
            }
            if (pos.x < 7)
            {
                neighbors.Add(grids[GridPos.PosToID(pos.Right)]);
            }
            return neighbors;
        }

        /// <summary>
        /// Walks each of the four directions to the edge, counting every non-empty grid, face-down
        /// and locked ones included; the second one found is added and that walk stops. From (0, 0)
        /// to the right, with (2, 0) and (5, 0) occupied, (5, 0) is returned and (2, 0) is jumped
        /// over.
        /// </summary>
        public HashSet<DarkChessGridStruct> GetJumpRoute(int gridID)
        {
            HashSet<DarkChessGridStruct> grids = new HashSet<DarkChessGridStruct>();
            GridPos pos = new GridPos(this.grids[gridID].pos);
            GridPos current = pos;
            GridPos[] dirs = new GridPos[4]
            {
                new GridPos(1, 0),
                new GridPos(-1, 0),
                new GridPos(0, 1),
                new GridPos(0, -1)
            };
            int ocCount = 0;

            for (int i = 0; i < dirs.Length; i++)
            {
                // current is reset for each direction, so every walk starts from the piece itself.
                current = pos;
                ocCount = 0;
                while ((current + dirs[i]).x >= 0 && (current + dirs[i]).x < 8
                    && (current + dirs[i]).y >= 0 && (current + dirs[i]).y < 4)
                {
                    current = current + dirs[i];
                    if (!this.grids[GridPos.PosToID(current)].isEmpty)
                    {
                        ocCount++;
                    }
                    if (ocCount == 2)
                    {
                        grids.Add(this.grids[GridPos.PosToID(current)]);
                        break;
                    }
                }
            }
            return grids;
        }

        /// <summary>
        /// Both keys are always present, so callers can index Move and Attack without checks, and a
        /// Null type gives two empty sets. The piece's colour and the turn are not checked here.
        /// </summary>
        public Dictionary<DarkChessActionStruct.ActionType, HashSet<DarkChessGridStruct>> SearchRoute(DarkChessGridStruct grid)
        {
            Dictionary<DarkChessActionStruct.ActionType, HashSet<DarkChessGridStruct>> routes = new Dictionary<DarkChessActionStruct.ActionType, HashSet<DarkChessGridStruct>>();
            routes.Add(DarkChessActionStruct.ActionType.Move, new HashSet<DarkChessGridStruct>());
            routes.Add(DarkChessActionStruct.ActionType.Attack, new HashSet<DarkChessGridStruct>());
            if (!grid.chessType.Equals(DarkChessTypeStruct.Null))
            {
                HashSet<DarkChessGridStruct> nearByGrids = GetNeighbors(grid.gridID);
                // Cannons move only to adjacent empty grids and attack only face-up grids reached
                // by GetJumpRoute, never adjacent pieces.
                if (grid.chessType.type == DarkChessTypeStruct.ChessType.Cannon)
                {
                    nearByGrids.RemoveWhere((x) => { return !x.isEmpty; });
                    foreach (DarkChessGridStruct g in nearByGrids)
                    {
                        if (g.isEmpty)
                        {
                            routes[DarkChessActionStruct.ActionType.Move].Add(g);
                        }
                    }
                    foreach (DarkChessGridStruct g in GetJumpRoute(grid.gridID))
                    {
                        if (g.isFront)
                        {
                            if (grid.chessType.canAttack(g.chessType))
                            {
                                routes[DarkChessActionStruct.ActionType.Attack].Add(g);
                            }
                        }
                    }
                }
                else
                {
                    // Other pieces move to adjacent empty grids and attack adjacent face-up grids
                    // that canAttack allows; face-down and locked neighbours give neither.
                    foreach (DarkChessGridStruct g in nearByGrids)
                    {
                        if (g.isEmpty)
                        {
                            routes[DarkChessActionStruct.ActionType.Move].Add(g);
                        }
                        else if (g.isFront)
                        {
                            if (grid.chessType.canAttack(g.chessType))
                            {
                                routes[DarkChessActionStruct.ActionType.Attack].Add(g);
                            }
                        }
                    }
                }
            }
            return routes;
        }

    }
}
