/*
 * Shows the end-of-game banner: one of the victory, draw and surrender labels for the result type,
 * and the black or red label for the side.
 */
using UnityEngine;

public class WinnerText : MonoBehaviour
{

    [SerializeField] GameObject blackLabelGO;
    [SerializeField] GameObject redLabelGO;

    [SerializeField] GameObject victorLabelGO;
    [SerializeField] GameObject drawLabelGO;
    [SerializeField] GameObject surrenderLabelGO;


    public void Win(DarkChessColor color,string winType)
    {
        // An unrecognised win type matches no case and leaves the three result labels as they
        // were.
        switch (winType)
        {
            case "victory":
                victorLabelGO.SetActive(true);
                drawLabelGO.SetActive(false);
                surrenderLabelGO.SetActive(false);
                break;
            case "draw":
                victorLabelGO.SetActive(false);
                drawLabelGO.SetActive(true);
                surrenderLabelGO.SetActive(false);
                break;
            case "surrender":
                victorLabelGO.SetActive(false);
                drawLabelGO.SetActive(false);
                surrenderLabelGO.SetActive(true);
                break;
        }

        // Neutral or any other color hides both side labels, whatever the result type.
        switch (color)
        {
            case DarkChessColor.Black:
                blackLabelGO.SetActive(true);
                redLabelGO.SetActive(false);
                break;
            case DarkChessColor.Red:
                blackLabelGO.SetActive(false);
                redLabelGO.SetActive(true);
                break;
            default:
                blackLabelGO.SetActive(false);
                redLabelGO.SetActive(false);
                break;
        }

    }
}
