using UnityEngine;

public class LoginButton : MonoBehaviour
{
    public DarknessChessLogin Window;

    /// <summary>
    /// The login succeeds only when both fields are empty. Otherwise the fields are cleared and the
    /// failure panel is shown. Only the press of a touch logs in; its release does nothing.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (!pressed)
            return;
        if (Window.UID.text == string.Empty && Window.InheritCode.text == string.Empty)
        {
            for (int i = 0; i < Window.Success.Length; i++)
            {
                Window.Success[i].gameObject.SetActive(true);
            }
            Window.gameObject.SetActive(false);
        }
        else
        {
            Window.UID.text = string.Empty;
            Window.InheritCode.text = string.Empty;
            Window.Fail.gameObject.SetActive(true);
        }
    }
}
