using UnityEngine;

/// <summary>
/// A cover shown over the screen while the game waits for the server.
/// </summary>
public class Loading : MonoBehaviour
{
    private static Loading cover;

    public static void Show()
    {
        if (cover == null)
        {
            GameObject go = new GameObject("Loading");
            go.AddComponent<UISprite>().spriteName = "LoadingCover";
            cover = go.AddComponent<Loading>();
        }
        cover.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (cover != null)
            cover.gameObject.SetActive(false);
    }
}
