/*
 * Shows the in-game menu box after choosing which buttons are visible for the given type.
 */
using UnityEngine;

public class MenuBox : MessageBoxBase {
    public UISprite ReplayButton;
    public UISprite PlayRecordButton;
    public UISprite ExitGameButton;
    public UISprite ResumeGameButton;
    public void ShowBox(int type) {
        // Type 1 shows replay, record and exit and hides resume. Type 2 hides record and shows
        // exit and resume, and hides replay only during record playback. Other types leave the
        // buttons unchanged but still show the box.
        switch (type) {
            case 1:
                ReplayButton.SetActive(true);
                PlayRecordButton.SetActive(true);
                ExitGameButton.SetActive(true);
                ResumeGameButton.SetActive(false);
                break;
            case 2:
                if (SceneTemp.mode == SceneTemp.PlayerMode.PlayRecord) {
                    ReplayButton.SetActive(false);
                } else {
                    ReplayButton.SetActive(true);
                }
                PlayRecordButton.SetActive(false);
                ExitGameButton.SetActive(true);
                ResumeGameButton.SetActive(true);
                break;
            default:
                break;
        }
        gameObject.SetActive(true);
    }
}
