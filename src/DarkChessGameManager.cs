/*
 * Builds and runs the board, indexed as 8 columns by 4 rows. GridInit takes cell objects from a
 * pool, sorts them by world position and numbers them. GridActionInit routes every cell's click to
 * one shared event, and ChessUIInit deals shuffled piece types onto the cells face down, after
 * which a coroutine places or animates the piece visuals. The ready flag turns true only once both
 * the grid and the piece visuals are done. ClearChessUI tears down only the visual half, so a new
 * deal can follow on the same grid. Query helpers read the cells' data for legal steps,
 * neighbours, jump targets past one occupied cell, and piece counts.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

[System.Serializable]
public class GridEvent : UnityEngine.Events.UnityEvent<GameObject>
{

}

[System.Serializable]
public class ManagerEvent : UnityEngine.Events.UnityEvent<DarkChessGameManager>
{

}


public class DarkChessGameManager : ChessGameManager
{
    /// <summary>
    /// Holds the UITable that GridInit enables after the cells are activated.
    /// </summary>
    [SerializeField]
    private Transform usingGridTrans;
    /// <summary>
    /// Filled by GridInit in ID order; the index equals the cell's ID, so grids[GridPos.PosToID(x,
    /// y)] is the cell at (x, y).
    /// </summary>
    private DarkChessGridBehaviour[] grids;
    public HashSet<DarkChessGridBehaviour> BlackRemain;
    public HashSet<DarkChessGridBehaviour> RedRemain;
    [SerializeField]
    private GridEvent gridClickActions;
    public DarkChessGridBehaviour[] Grids
    {
        get
        {
            return grids;
        }
    }
    /// <summary>
    /// GridInit sets this and ClearChessUI leaves it alone, so a redeal keeps the grid half ready.
    /// </summary>
    private bool GridReady;
    /// <summary>
    /// Set when SetChessUILocation has placed or animated every piece; ClearChessUI resets it.
    /// </summary>
    private bool UIReady;

    [SerializeField]
    public bool ready
    {
        get
        {
            return GridReady && UIReady;
        }
    }

    /// <summary>
    /// All earlier cells are recycled first, so calling this again rebuilds the board from scratch;
    /// the pooled objects must carry DarkChessGridBehaviour.
    /// </summary>
    public void GridInit(int gridNum, GameObjectPool objPool)
    {
        objPool.RecycleAll();
        var usingGrids = new GameObject[gridNum];
        for (int i = 0; i < gridNum; i++)
        {
            usingGrids[i] = objPool.Get();
            usingGrids[i].transform.localScale = Vector3.one;
            usingGrids[i].SetActive(true);
        }
        // Activate Table
        usingGridTrans.GetComponent<UITable>().enabled = true;
        // Sorting
        Array.Sort(usingGrids, (GameObject x, GameObject y) =>
        {
            // Orders cells by x, with a weight of 100, then by y. Example: A at (0.1, 0.2) and B
            // at (0.2, 0.1) give -10 + 0.1 = -9.9, which truncates to -9, so A comes first.
            // Because the result is cast to int, keys less than 1 apart compare equal.
            return (int)(100 * (x.transform.position.x + 9999) + (x.transform.position.y + 9999) - 100 * (y.transform.position.x + 9999) - (y.transform.position.y + 9999));
        });
        grids = new DarkChessGridBehaviour[gridNum];
        for (int i = 0; i < gridNum; i++)
        {
            grids[i] = usingGrids[i].GetComponent<DarkChessGridBehaviour>();
            // Init(i) gives each cell a fresh data object at (i % 8, i / 8), so the sort order
            // decides which object becomes which board square.
            grids[i].Init(i);
        }
        GridReady = true;
    }

    public void GridActionInit()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            // Clearing first keeps repeated calls from stacking the same handler.
            UIEventListener.Get(grids[i].gameObject).onClick = null;
            UIEventListener.Get(grids[i].gameObject).onClick += gridClickActions.Invoke;
        }
    }

    public void ClickOnGridPos(int x, int y)
    {

        // Calls the click delegate directly, as if the cell had been clicked. (x, y) maps to ID x
        // + y * 8, so (2, 1) is cell 10. This throws if GridActionInit has not set a handler.
        UIEventListener.Get(grids[GridPos.PosToID(x, y)].gameObject).onClick(grids[GridPos.PosToID(x, y)].gameObject);
    }

    public void ChessUIInit(GameObjectPool objPool, bool playAnim)
    {
        var types = Shuffle(ChessTypeFactory.CreateAllType());
        ChessUIInit(types, objPool, playAnim);
    }

    public void ChessUIInit(int num, GameObjectPool objPool, bool playAnim)
    {
        var types = Shuffle(ChessTypeFactory.CreateAllType());
        var dealt = new DarkChessType[num];
        // Takes the first num shuffled types; Array.Copy throws if num exceeds the size of the
        // full set.
        Array.Copy(types, dealt, num);
        ChessUIInit(dealt, objPool, playAnim);
    }

    public void ChessUIInit(DarkChessType[] types, GameObjectPool objPool, bool playAnim)
    {
        DarkChessUI usingUI = null;
        // Pairs cell i with type i up to the shorter array. Cells past that point, or with a null
        // type, get no piece UI and keep their data as it was.
        for (int i = 0; i < Mathf.Min(grids.Length, types.Length); i++)
        {
            if (types[i] != null)
            {
                usingUI = objPool.Get().GetComponent<DarkChessUI>();
                grids[i].SetChessUI(usingUI);
                grids[i].SetType(types[i]);
                grids[i].SetBack();
                // Each piece is put face down with the equipped base and, through SetType, the
                // equipped font's sprite.
                grids[i].SetBase(ChessItem.PlayerEquipment.GetEquipInfo(ChessItem.Equipment.EquipType.ChessBase).itemName);
            }
        }
        // Positions are applied a frame later by the coroutine, which also sets UIReady.
        StartCoroutine(SetChessUILocation(playAnim));
    }

    IEnumerator SetChessUILocation(bool playAnim)
    {
        // Waits one frame before reading the cells' local positions.
        yield return null;
        UIAnimation[] anims = new UIAnimation[grids.Length];
        for (int i = 0; i < grids.Length; i++)
        {
            // Cells without a piece UI are skipped and leave a null slot in anims.
            if (grids[i].chessUI != null) {
            grids[i].chessUI.transform.localPosition = grids[i].transform.localPosition;
            grids[i].chessUI.transform.localScale = Vector3.one;
            if (playAnim) {
                // With animation, each piece starts 1000 units above its cell and drops in. Starts
                // are staggered by 0.05 s per ID, so cell 20 begins 1 s after cell 0.
                grids[i].chessUI.transform.localPosition = grids[i].transform.localPosition + Vector3.up * 1000;
                var anim = grids[i].chessUI.GetComponent<UIAnimation>();
                if (anim != null) {
                    anim.delay = i * 0.05f;
                    anim.startPos = grids[i].transform.localPosition + Vector3.up * 1000;
                    anim.endPos = grids[i].transform.localPosition;
                    grids[i].chessUI.gameObject.SetActive(true);
                    anims[i] = anim;
                    anim.PlayAnimation();
                }
                else {
                    // A piece without an animation is placed in its slot at once.
                    grids[i].chessUI.transform.localPosition = grids[i].transform.localPosition;
                    grids[i].chessUI.gameObject.SetActive(true);
                }
            }
            else {
                grids[i].chessUI.gameObject.SetActive(true);
            }
            }
        }

        if (playAnim) {
            // Polls once per frame until every started animation reports Finished; if none
            // started, the first pass already sets UIReady.
            while (!UIReady) {
                bool allFinished = true;
                for (int i = 0; i < anims.Length; i++) {
                    if (anims[i] != null) allFinished &= anims[i].state == UIAnimation.AnimationState.Finished;
                }
                UIReady = allFinished;
                yield return null;
            }
        }
        else {
            UIReady = true;
        }
    }

    DarkChessType[] Shuffle(DarkChessType[] types)
    {
        // In-place Fisher-Yates shuffle. Position i swaps with i + r, where r is in 0 to length -
        // i - 1; with 32 types at i = 30, r is 0 or 1. The input array itself is reordered and
        // returned.
        System.Random rnd = new System.Random();
        for (int i = 0; i < types.Length; i++)
        {
            int r = rnd.Next(types.Length - i);
            DarkChessType temp = types[i];
            types[i] = types[i + r];
            types[i + r] = temp;
        }
        return types;
    }

    /// <summary>
    /// A step is legal only from a face-up cell to an empty cell exactly one orthogonal step away.
    /// For example, (2,1) to (3,1) gives 1 and is legal, while (2,1) to (3,2) gives 2 and is not.
    /// </summary>
    public static bool CanMoveTo(DarkChessGrid start, DarkChessGrid end)
    {
        return start.isFront && end.isEmpty && Mathf.Abs(start.pos.x - end.pos.x) + Mathf.Abs(start.pos.y - end.pos.y) == 1;
    }

    /// <summary>
    /// Returns up to four orthogonal neighbours whatever their state. Bounds keep x in 0..7 and y
    /// in 0..3, so a corner cell yields two.
    /// </summary>
    public HashSet<DarkChessGridBehaviour> GetNeighbors(int gridID)
    {
        var ans = new HashSet<DarkChessGridBehaviour>();
        var pos = new GridPos(grids[gridID].darkChessGrid.pos);
        if (pos.y > 0) ans.Add(grids[GridPos.PosToID(pos.Down)]);
        if (pos.y < 3) ans.Add(grids[GridPos.PosToID(pos.Up)]);
        if (pos.x > 0) ans.Add(grids[GridPos.PosToID(pos.Left)]);
        if (pos.x < 7) ans.Add(grids[GridPos.PosToID(pos.Right)]);
        return ans;
    }

    /// <summary>
    /// In each of the four directions, walks outward counting cells that are not Empty, face-down
    /// ones included. The first such cell is passed over and the second is added, so at most four
    /// cells return. Example: from (0,0) going right, with (2,0) and (5,0) occupied, (5,0) is
    /// added; colour is not checked.
    /// </summary>
    public HashSet<DarkChessGridBehaviour> GetJumpRoute(int gridID)
    {
        var ans = new HashSet<DarkChessGridBehaviour>();
        GridPos current = new GridPos(grids[gridID].darkChessGrid.pos);
        GridPos now = current;
        GridPos[] units = new GridPos[]{ new GridPos(1, 0), new GridPos(-1, 0), new GridPos(0, 1), new GridPos(0, -1) };
        int found = 0;
        for (int i = 0; i < units.Length; i++)
        {
            now = current;
            found = 0;
            while ((now + units[i]).x >= 0 && (now + units[i]).x < 8 && (now + units[i]).y >= 0 && (now + units[i]).y < 4)
            {
                now += units[i];
                if (!grids[GridPos.PosToID(now)].isEmpty) found++;
                if (found == 2)
                {
                    ans.Add(grids[GridPos.PosToID(now)]);
                    break;
                }
            }
        }
        return ans;
    }

    /// <summary>
    /// Counts cells that hold a type, are not Empty and match the colour, face-down pieces
    /// included; GetRedCount and GetBlackCount repeat this for fixed colours.
    /// </summary>
    public int GetChessCount(DarkChessColor color)
    {
        var count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].darkChessGrid.chessType != null && !grids[i].isEmpty && grids[i].darkChessGrid.chessType.color == color)
            {
                count++;
            }
        }
        return count;
    }

    public int GetChessCount()
    {
        var count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].darkChessGrid.chessType != null && !grids[i].isEmpty)
            {
                count++;
            }
        }
        return count;
    }

    public int GetRedCount()
    {
        var count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].darkChessGrid.chessType != null && !grids[i].isEmpty && grids[i].darkChessGrid.chessType.color == DarkChessColor.Red)
            {
                count++;
            }
        }
        return count;
    }

    public int GetBlackCount()
    {
        var count = 0;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].darkChessGrid.chessType != null && !grids[i].isEmpty && grids[i].darkChessGrid.chessType.color == DarkChessColor.Black)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Collects every cell whose state is Back, that is, every piece not yet flipped.
    /// </summary>
    public HashSet<DarkChessGridBehaviour> GetBackChess()
    {
        var ans = new HashSet<DarkChessGridBehaviour>();
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].isBack)
            {
                ans.Add(grids[i]);
            }
        }
        return ans;
    }

    /// <summary>
    /// Expects every cell to hold a piece UI, since chessUI is read without a check; delays grow by
    /// 0.5 s per ID.
    /// </summary>
    public void PlayChessAnimation()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            var anim = grids[i].chessUI.GetComponent<UIAnimation>();
            if(anim != null)
            {
                anim.delay = i * 0.5f;
                anim.PlayAnimation();
            }
            else
            {
                Debug.Log("Anim is null.");
            }
        }
    }

    /// <summary>
    /// Tears down only the piece visuals. UIReady drops, so ready stays false until the next
    /// ChessUIInit finishes, while the cells and GridReady remain.
    /// </summary>
    public void ClearChessUI(GameObjectPool objPool)
    {
        UIReady = false;
        for (int i = 0; i < grids.Length; i++)
        {
            if (grids[i].GetChessUIGO() != null)
            {
                grids[i].GetChessUIGO().SetActive(false);
                // The type is cleared while chessUI is still set, so GetChessUIGO still returns
                // the object for recycling; Init then drops the reference and marks the cell
                // Empty.
                grids[i].SetType(null);
                objPool.Recycle(grids[i].GetChessUIGO());
            }
            grids[i].Init();
        }
    }
}
