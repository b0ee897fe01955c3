// What the host prints: the tree of active objects, and the dark chess board as the player sees it.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Show
{
    /// <summary>
    /// With an object, only its subtree is printed; with null, every active scene root is printed
    /// and then any shown tooltip. An inactive object passed in prints nothing.
    /// </summary>
    public static string Tree(GameObject from)
    {
        var text = new StringBuilder();
        if (from != null) Node(from.transform, 0, text);
        else foreach (var root in Engine.Roots.Where(g => g.activeSelf)) Node(root.transform, 0, text);
        if (from == null && UITooltip.shown != null) text.Append("tooltip \"").Append(UITooltip.shown).Append("\"\n");
        return text.ToString();
    }

    /// <summary>
    /// Depth-first, two spaces of indent per level, one line per object: its name followed by
    /// markers for the components it carries.
    /// </summary>
    static void Node(Transform t, int depth, StringBuilder text)
    {
        // Returning here also skips the children, so everything under an inactive object is left
        // out.
        if (!t.gameObject.activeSelf) return;
        text.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
        var label = t.GetComponent<UILabel>();
        if (label != null && label.enabled) text.Append(" \"").Append(label.text).Append('"');
        var sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
            text.Append(" [").Append(sprite.spriteName).Append(sprite.atlas != null ? "@" + sprite.atlas.name : "").Append(']');
        var renderer = t.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.sprite != null) text.Append(" {").Append(renderer.sprite.name).Append('}');
        var widget = t.GetComponent<UIWidget>();
        // A tint is printed only when some channel is below 1; a colour of (1, 1, 1, 0.5) gives "
        // (tint 1 1 1 0.5)", with at most two decimals each.
        if (widget != null && (widget.color.r < 1 || widget.color.g < 1 || widget.color.b < 1 || widget.color.a < 1))
            text.Append(string.Format(CultureInfo.InvariantCulture, " (tint {0:0.##} {1:0.##} {2:0.##} {3:0.##})", widget.color.r, widget.color.g, widget.color.b, widget.color.a));
        var toggle = t.GetComponent<UIToggle>();
        if (toggle != null) text.Append(toggle.value ? " (on)" : " (off)");
        var slider = t.GetComponent<UISlider>();
        // The slider value always shows two decimals, so 0.5 prints as "(0.50)".
        if (slider != null) text.Append(" (").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
        var collider = t.GetComponent<Collider>();
        // Only a disabled collider is marked; an object with no collider gets no mark.
        if (collider != null && !collider.enabled) text.Append(" (disabled)");
        text.Append('\n');
        foreach (Transform child in t) Node(child, depth + 1, text);
    }

    /// <summary>The 4×8 board as it stands on screen: cell (row r, column c) is the GridTable's
    /// child Grid#(4r+c). Face-down pieces show as ■, empty cells as ·.</summary>
    public static string Board()
    {
        // A ChessGame anywhere under the roots takes precedence, and the sprite board is printed
        // instead of the grid board.
        var game = Engine.Roots.SelectMany(g => g.GetComponentsInChildren<ChessGame>()).FirstOrDefault();
        if (game != null) return SpriteBoard(game);
        var manager = Engine.Roots.SelectMany(g => g.GetComponentsInChildren<DarkChessGameManager>()).FirstOrDefault();
        if (manager == null || manager.Grids == null) return "no board\n";
        var judgement = manager.GetComponent<DarkChessJudgement>();
        var text = new StringBuilder();
        text.Append("turn ").Append(judgement.TurnNum).Append(", ").Append(judgement.ColorTurn).Append(" to move\n");
        text.Append("    ").Append(string.Join("", Enumerable.Range(0, 4).Select(c => ("col " + c).PadRight(14)))).Append('\n');
        // Cells are read by child index under the first grid's parent, not in the order of Grids.
        Transform table = manager.Grids[0].transform.parent;
        for (int r = 0; r < 8; r++)
        {
            text.Append(r.ToString().PadLeft(2)).Append("  ");
            for (int c = 0; c < 4; c++)
            {
                // Row 2, column 3 is child 4·2+3 = 11.
                var grid = table.GetChild(4 * r + c).GetComponent<DarkChessGridBehaviour>();
                // Emptiness is checked before facing, so an empty cell prints · whatever its
                // isBack says.
                string cell = grid.isEmpty ? "·" : grid.isBack ? "■" : grid.darkChessGrid.chessType.name;
                text.Append(cell.PadRight(14));
            }
            text.Append('\n');
        }
        return text.ToString();
    }

    /// <summary>The sprite board: four rows of eight squares, IDs 1-32 from the top left, each
    /// with the screen point a `mouse` click needs. Face-down ■, empty ·, selected *.</summary>
    static string SpriteBoard(ChessGame game)
    {
        var text = new StringBuilder();
        text.Append("you: ").Append(game.PlayerTeam).Append(game.PlayerTurn ? ", your turn" : ", computer's turn")
            .Append(", winner: ").Append(game.WinTeam).Append('\n');
        // Inactive pieces are included so that a removed piece keeps its slot and prints as ·;
        // slots follow hierarchy order.
        var pieces = game.gameObject.GetComponentsInChildren<ChessObject>(true);
        // A face-up piece shows its sprite name without the "Chess_" prefix, and an active,
        // selected piece gets a trailing *.
        var cells = pieces.Select(p => (!p.gameObject.activeSelf ? "·" : !p.Face.gameObject.activeSelf ? "■" : p.Face.sprite.name.Replace("Chess_", ""))
            + (p.gameObject.activeSelf && p.Selecter.gameObject.activeSelf ? "*" : "")).ToArray();
        // Each column is as wide as the longest cell, with a space after it.
        int width = cells.Select(c => c.Length + 1).Concat(new[] { 13 }).Max();
        var center = BoardGameScene.ScreenCenter;
        text.Append("       ");
        // Each x is the piece's world x times 100 plus the screen centre, truncated; with a centre
        // x of 400 and a position x of -1.5 this gives x=250. Columns with no piece show x=0.
        for (int c = 0; c < 8; c++) text.Append(("x=" + (int)(pieces.Length > c ? center.x + pieces[c].transform.position.x * 100 : 0)).PadRight(width));
        text.Append('\n');
        // Rows of eight run until the pieces run out, and a short last row prints only the pieces
        // it has.
        for (int r = 0; r * 8 < pieces.Length; r++)
        {
            // The row's y comes from its first piece, padded to seven characters to line up with
            // the header's indent.
            text.Append(("y=" + (int)(center.y + pieces[r * 8].transform.position.y * 100)).PadRight(7));
            for (int c = 0; c < 8 && r * 8 + c < pieces.Length; c++)
                text.Append(cells[r * 8 + c].PadRight(width));
            text.Append('\n');
        }
        return text.ToString();
    }
}
