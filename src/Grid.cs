/*
 * Grid cell component whose x and y come from gridID, with eight columns per row.
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
    public int gridID;
    private UISprite _UISprite;
    private UIWidget _UIWidget;
    public int x
    {
        get
        {
            return gridID % 8;
        }
    }

    public int y
    {
        get
        {
            return gridID / 8;
        }
    }
}
