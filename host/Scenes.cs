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
            case 2: LobbyScene.Create(); break;
            case 3: GameScene.Create(); break;
            default: throw new ArgumentException("no scene " + index);
        }
    }

    /// <summary>What the sign-in flow does once the player is in: the texts of the player's
    /// language load and the lobby's HUD starts.</summary>
    public static void AfterLoad(int index)
    {
        if (index != 2) return;
        GameServer.SetLang(SystemSettings.SettingData.instance.language);
        GameServer.getLanguage((error, table) => TextLocalization.Language.appendLanguage(table));
        MjHUD.instance.Init();
    }
}
