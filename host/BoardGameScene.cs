// Scene 1, the older sprite-board game, built as the scene holds it (shared/scenes.md A9).
using System.Linq;
using UnityEngine;
using static Build;

public static class BoardGameScene
{
    /// <summary>The camera maps a screen point to the world: (480, 320) is the board's centre and
    /// 100 pixels make one unit.</summary>
    public static readonly Vector3 ScreenCenter = new Vector3(480, 320, 0);

    public static void Create()
    {
        Transform root = Go("BoardGame").transform;
        var camera = Go("GFXCamera", root).Add<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.screenCenter = ScreenCenter;

        // The piece: a face (hidden until flipped) and a selection ring, with a collider on "GFX".
        Transform prefabs = Go("Prefabs", root, false).transform;
        GameObject piece = Go("Chess", prefabs);
        piece.layer = LayerMask.NameToLayer("GFX");
        piece.Add<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0);
        var chess = piece.Add<ChessObject>();
        chess.Face = Go("Face", piece.transform).Add<SpriteRenderer>();
        chess.Selecter = Go("Selecter", piece.transform, false).Add<SpriteRenderer>();
        chess.Selecter.sprite = new Sprite("Chess_Selecter");

        // The dead piles: one small icon a piece, which ChessGenerate counts.
        string[] kinds = { "King", "Si", "Shun", "Car", "Horse", "Cannon", "Soilder" };
        int[] counts = { 1, 2, 2, 2, 2, 2, 5 };
        GameObject left = Pile(root, "LeftRect", "Red", kinds, counts);
        GameObject right = Pile(root, "RightRect", "Black", kinds.Select(k => k == "Shun" ? "Suhn" : k).ToArray(), counts);

        GameObject windows = Go("Windows", root);
        var timeCount = Go("TimeCount", windows.transform).Add<WindowManager>();
        timeCount.Children = new[] { Label(timeCount.transform, "PlayerTurn", "你的回合").gameObject,
            Label(timeCount.transform, "ComputerTurn", "電腦回合", false).gameObject };
        var endWindow = Go("EndWindow", windows.transform).Add<WindowManager>();
        endWindow.Children = new[] { Label(endWindow.transform, "Win", "你贏了", false).gameObject,
            Label(endWindow.transform, "Lose", "你輸了", false).gameObject };

        // The board: its sprite bounds the clicks; the game starts when it becomes visible.
        GameObject board = Go("CheckerBoard", root);
        board.layer = LayerMask.NameToLayer("GFX");
        board.transform.localPosition = new Vector3(0, 0.6f, 1);
        board.Add<SpriteRenderer>().size = new Vector3(11, 5, 0);
        board.Add<BoxCollider>().size = new Vector3(11, 5, 0);
        var game = board.Add<ChessGame>();
        game.enabled = false;
        game.GameWindow = Label(windows.transform, "GameWindow", "暫停", false).gameObject;
        game.TimeCount = timeCount;
        game.EndWindow = endWindow;
        var generate = board.Add<ChessGenerate>();
        generate.LeftBoard = left;
        generate.RightBoard = right;
        generate.Original = piece;
        board.Add<ChessAI>();
        GameObject mark = Sprite(root, "ClickMark", "Cursor", false).gameObject;
        var mouse = board.Add<MouseControlEvents>();
        mouse.Wire("OnMouseDownEvent", mark, "SetActive", true);
        mouse.Wire("OnMouseUpEvent", mark, "SetActive", false);
    }

    static GameObject Pile(Transform root, string name, string side, string[] kinds, int[] counts)
    {
        GameObject pile = Go(name, root);
        for (int k = 0; k < kinds.Length; k++)
            for (int i = 0; i < counts[k]; i++)
            {
                var icon = Sprite(pile.transform, kinds[k] + i, "Chess_" + side + kinds[k] + "_S");
                Sprite(icon.transform, "Dead", "Chess_Dead", false);
            }
        return pile;
    }
}
