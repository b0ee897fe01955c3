// The build indices, fixed by the code: 1 the older sprite-board game, 2 the lobby, 3 the game.
using System;
using UnityEngine;
using ZallaDexLogin;

public static class Scenes
{
    public static void Create(int index)
    {
        switch (index)
        {
            case 1: BoardGameScene.Create(); break;
            case 2: LobbyScene.Create(); break;
            case 3: GameScene.Create(); break;
            default: throw new ArgumentException("no scene " + index);
        }
    }

}

/// <summary>The maker's sign-in flow, which is not in the code: once the player is in, the texts of
/// the player's language load and the lobby's HUD starts.</summary>
public class SignInFlow : MonoBehaviour
{
    public MjHUD hud;

    void OnEnable()
    {
        GameServer.SetLang(SystemSettings.SettingData.instance.language);
        GameServer.getLanguage((error, table) => TextLocalization.Language.appendLanguage(table));
        hud.Init();
    }
}
