/// <summary>
/// A side of the board; Neutral is a player before the first flip gives colours, and a draw.
/// </summary>
public enum DarkChessColor
{
    Neutral,
    Red,
    Black
}
