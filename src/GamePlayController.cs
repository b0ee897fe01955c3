/*
 * Shows or hides its game object by player type: hidden when the type is exactly "AI", shown for
 * anything else.
 */
using UnityEngine;

public class GamePlayController : MonoBehaviour
{
    public void Show(DarkChessColor color ,string playerType)
    {
        if (playerType == "AI")
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
