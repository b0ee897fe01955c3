/*
 * Holds the board's data model. GridPos is a value-type (x, y) with ID conversion for an 8-column
 * board, and DarkChessGrid is one cell's ID, position, piece type and face state. A cell may be
 * bound to a DarkChessGridBehaviour. Flip, Attack and Move change the data and then, when
 * behaviours are bound, let them update the visuals and states.
 */
using UnityEngine;
using System;

[Serializable]
public struct GridPos
{
    public int x;
    public int y;

    public GridPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public GridPos(GridPos pos)
    {
        this.x = pos.x;
        this.y = pos.y;
    }

    /// <summary>
    /// Row-major with 8 columns and no bounds check: (3, 2) gives 3 + 2 * 8 = 19.
    /// </summary>
    public static int PosToID(int x, int y)
    {
        return x + y * 8;
    }
    public static int PosToID(GridPos pos)
    {
        return pos.x + pos.y * 8;
    }

    /// <summary>
    /// Manhattan distance: (1,1) to (3,0) gives 2 + 1 = 3.
    /// </summary>
    public static int Distance(GridPos a, GridPos b)
    {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }

    /// <summary>
    /// These neither clamp nor wrap, so GetNeighbors checks the bounds before using them.
    /// </summary>
    public GridPos Up { get { return new GridPos(x, y + 1); } }
    public GridPos Down { get { return new GridPos(x, y - 1); } }
    public GridPos Left { get { return new GridPos(x - 1, y); } }
    public GridPos Right { get { return new GridPos(x + 1, y); } }

    public override string ToString()
    {
        return string.Format("({0}, {1})", x, y);
    }

    /// <summary>
    /// a is a copy of the caller's value, so changing its fields leaves both operands unchanged.
    /// </summary>
    public static GridPos operator +(GridPos a, GridPos b)
    {
        a.x += b.x;
        a.y += b.y;

        return a;
    }

    public static GridPos operator -(GridPos a, GridPos b)
    {
        a.x -= b.x;
        a.y -= b.y;

        return a;
    }
}

[Serializable]
public class DarkChessGrid
{
    public enum GridState
    {
        Empty,
        Front,
        Back,
        Lock
    }

    public int gridID;
    public GridPos pos;
    [SerializeField]
    private DarkChessType _chessType;

    [SerializeField]
    private GridState state;


    public DarkChessGrid(int id)
    {
        this.gridID = id;
        // Inverse of PosToID: ID 19 gives (19 % 8, 19 / 8) = (3, 2). The state starts at its
        // default, Empty.
        this.pos = new GridPos(gridID % 8, gridID / 8);
        this._chessType = null;
    }

    public DarkChessType chessType
    {
        get
        {
            return _chessType;
        }
    }

    public DarkChessGridBehaviour gridBehaviour
    {
        get;
        private set;
    }

    public GridState State
    {
        get
        {
            return state;
        }
    }

    public bool isFront
    {
        get
        {
            return this.state == GridState.Front;
        }
    }

    public bool isBack
    {
        get
        {
            return this.state == GridState.Back;
        }
    }

    public bool isEmpty
    {
        get
        {
            return this.state == GridState.Empty;
        }
    }

    public void SetChessType(DarkChessType type)
    {
        this._chessType = type;
    }

    public void SetState(GridState state)
    {
        this.state = state;
    }

    public void SetGridBehaviour(DarkChessGridBehaviour gridBehaviour)
    {
        this.gridBehaviour = gridBehaviour;
    }

    /// <summary>
    /// The data is set Front first; the bound behaviour then reveals the type and sets Front again.
    /// </summary>
    public void Flip()
    {
        SetState(GridState.Front);
        if (gridBehaviour != null)
        {
            gridBehaviour.Flip();
        }
    }
    /// <summary>
    /// The target takes the type first; this cell keeps its own until the visual step, which reads
    /// it, has given it to the target, and is cleared last.
    /// </summary>
    public void Attack(DarkChessGrid target)
    {
        target.SetChessType(_chessType);

        if (gridBehaviour != null && target.gridBehaviour != null)
        {
            gridBehaviour.Attack(target.gridBehaviour);
        }
        SetChessType(null);
    }
    /// <summary>
    /// Follows the same order as Attack: the target gets the type, the bound behaviour moves the
    /// visual and the states, and this cell's type is cleared last. Without both behaviours, only
    /// the type moves and the states stay as they were.
    /// </summary>
    public void Move(DarkChessGrid target)
    {
        target.SetChessType(_chessType);

        if (gridBehaviour != null && target.gridBehaviour != null)
        {
            gridBehaviour.MoveTo(target.gridBehaviour);
        }
        SetChessType(null);
    }
}
