/*
 * Links one board cell's data to its on-screen piece. It owns a DarkChessGrid, holds the piece's
 * DarkChessUI, and keeps both in step when a piece is set, flipped, moved or captured. The manager
 * creates the data through Init(i), deals with SetChessUI, SetType, SetBack and SetBase in that
 * order, and clears with Init(). Grid colour is set on the cell's own UISprite.
 */
using UnityEngine;

public class DarkChessGridBehaviour : MonoBehaviour
{

    public enum GridState
    {
        Empty, Front, Back
    }

    public DarkChessGrid darkChessGrid;
    [SerializeField]
    public DarkChessUI chessUI;
    /// <summary>
    /// Cached in Start, and SetColor reads it, so SetColor cannot run before Start.
    /// </summary>
    private UISprite _GridSprite;

    // Use this for initialization
    void Start()
    {
        _GridSprite = GetComponent<UISprite>();
    }

    public bool isFront
    {
        get
        {
            return darkChessGrid.isFront;
        }
    }

    public bool isBack
    {
        get
        {
            return darkChessGrid.isBack;
        }
    }

    public bool isEmpty
    {
        get
        {
            return darkChessGrid.isEmpty;
        }
    }

    public void Init(int i)
    {
        // Data and behaviour point to each other, so the data-level Flip, Move and Attack reach
        // the visuals.
        darkChessGrid = new DarkChessGrid(i);
        darkChessGrid.SetGridBehaviour(this);
    }

    /// <summary>
    /// Resets the data to Empty with no type and forgets the UI without hiding or recycling it;
    /// ClearChessUI handles that first.
    /// </summary>
    public void Init()
    {
        darkChessGrid.SetState(DarkChessGrid.GridState.Empty);
        darkChessGrid.SetChessType(null);
        chessUI = null;
    }

    public void SetType(DarkChessType type)
    {
        darkChessGrid.SetChessType(type);
        if (chessUI != null && type != null)
        {
            // The sprite name is the equipped font's item name, an underscore and the type name; a
            // null type or a missing UI leaves the sprite unchanged.
            chessUI.SetSprite(ChessItem.PlayerEquipment.GetEquipInfo(ChessItem.Equipment.EquipType.Font).itemName + "_" + type.name);
        }
    }

    public void SetBack()
    {
        darkChessGrid.SetState(DarkChessGrid.GridState.Back);
        // Requires chessUI to be set; the piece's type is hidden.
        chessUI.ShowType(false);
    }

    public void SetBase(string baseName)
    {
        chessUI.SetBase(baseName);
    }

    public void SetFront()
    {
        darkChessGrid.SetState(DarkChessGrid.GridState.Front);
    }

    public void SetEmpty()
    {
        darkChessGrid.SetState(DarkChessGrid.GridState.Empty);
    }

    public void SetChessUI(DarkChessUI chessUI)
    {
        // Removing the UI also marks the cell Empty.
        if (chessUI == null) SetEmpty();
        this.chessUI = chessUI;
    }

    public GameObject GetChessUIGO()
    {
        GameObject ans = null;
        if (chessUI != null) ans = chessUI.gameObject;
        return ans;
    }

    /// <summary>
    /// Order matters: the target is given the UI, front state and type before this cell clears
    /// itself. The type is read from this cell's data.
    /// </summary>
    public void MoveTo(DarkChessGridBehaviour target)
    {
        // Only the visual slides to the target's position; the lines that follow hand over
        // ownership.
        chessUI.Move(target.transform.localPosition);
        target.SetChessUI(chessUI);
        target.SetFront();
        target.SetType(darkChessGrid.chessType);

        // SetChessUI(null) already marks the cell Empty, and SetType(null) then clears the data
        // type without touching any sprite.
        SetChessUI(null);
        SetType(null);
        SetEmpty();
    }

    public void Flip()
    {
        chessUI.ShowType(true);
        SetFront();
    }

    public GameObject Attack(DarkChessGridBehaviour target)
    {
        // The captured piece's UI is hidden before MoveTo replaces the target's reference. The
        // hidden object is returned, since no cell holds it any longer.
        GameObject targetChessUI = target.chessUI.gameObject;
        targetChessUI.gameObject.SetActive(false);
        MoveTo(target);
        return targetChessUI;
    }

    public void SetColor(string color)
    {
        string prefix = "ChessboardGrid_";

        // Matching is case-sensitive beyond the two listed spellings; any other value, null
        // included, gives the white sprite.
        switch (color)
        {
            case "Red": 
            case "red":
                _GridSprite.spriteName = prefix + "Red"; 
                break;
            case "Blue":
            case "blue":
                _GridSprite.spriteName = prefix + "Blue";
                break;
            case "Yellow":
            case "yellow":
                _GridSprite.spriteName = prefix + "Yellow";
                break;

            default: _GridSprite.spriteName = prefix + "White"; break;

        }
    }
}
