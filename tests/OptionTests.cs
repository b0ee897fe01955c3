/*
 * Checks that the options survive a restart, that the language switch reaches atlases, sprites and
 * text lookups, and that the credits scroll stops at its end. The ease curves are also checked
 * directly, both in unit form and over a duration.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
    [Fact]
    public void TheOptionsAreKeptAcrossARestart()
    {
        TestHost.Start(2);
        // Sliding the sound volume to 0 also switches on the OFF toggle and sets the master volume
        // to 0.
        TestHost.Do("click Lobby/HUD/Menu/Options", "slide Lobby/OptionPanel/Music/Volume 0.3", "slide Lobby/OptionPanel/Sound/Volume 0");
        Assert.True(TestHost.Find<UIToggle>("Lobby/OptionPanel/Sound/OFF").value);
        Assert.Equal(0f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);

        // Restart reloads the same prefs file and clears the settings singletons, so the values
        // below must come back from saved data and not from memory.
        TestHost.Restart();
        TestHost.Do("click Lobby/HUD/Menu/Options");
        Assert.Equal(0.3f, TestHost.Find<UISlider>("Lobby/OptionPanel/Music/Volume").value, 3);
        Assert.Equal(0f, TestHost.Find<UISlider>("Lobby/OptionPanel/Sound/Volume").value);
        Assert.True(TestHost.Find<UIToggle>("Lobby/OptionPanel/Sound/OFF").value);
        Assert.False(TestHost.Find<UIToggle>("Lobby/OptionPanel/Sound/ON").value);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheLanguageSwitchReachesTheLocalizedSprites()
    {
        TestHost.Start(2);
        Assert.Equal("UI_zh-tw", TestHost.Find<UISprite>("Lobby/HUD/Logo").atlas.name);
        // The 0.4 s wait comes between opening the setting bar and pressing its Language button.
        TestHost.Do("click Lobby/HUD/SettingBar/Setting", "wait 0.4", "click Lobby/HUD/SettingBar/Panel/Functions/Language");
        Assert.Equal("en", SystemSettings.SettingData.instance.language);
        Assert.Equal("UI_en", TestHost.Find<UISprite>("Lobby/HUD/Logo").atlas.name);
        Assert.Equal("Banner_en", TestHost.Find<SpriteRenderer>("Lobby/HUD/Banner").sprite.name);
        Assert.Equal("Collect", TextLocalization.Language.text("collect"));
        TestHost.Do("click Lobby/HUD/SettingBar/Panel/Functions/Language");
        // Each press moves to the next language: zh-tw, then en, then jp. For jp the atlas
        // changes, but the banner shows the zh-tw sprite.
        Assert.Equal("UI_jp", TestHost.Find<UISprite>("Lobby/HUD/Logo").atlas.name);
        Assert.Equal("Banner_zh-tw", TestHost.Find<SpriteRenderer>("Lobby/HUD/Banner").sprite.name);
        TestHost.NoErrors();
    }

    [Fact]
    public void TheCreditsEndWhereTheyAreTold()
    {
        TestHost.Start(2);
        TestHost.Do("click Lobby/HUD/Menu/Credits", "wait 0.5");
        float y = Program.Find("Lobby/CreditPanel/Credits").transform.localPosition.y;
        // After 0.5 s the credits are mid-scroll, strictly inside ±299. After 2.3 s in all they
        // rest exactly at 300.
        Assert.InRange(y, -299f, 299f);
        TestHost.Do("wait 1.8");
        Assert.Equal(300f, Program.Find("Lobby/CreditPanel/Credits").transform.localPosition.y);
        Assert.Equal(UIAnimation.AnimationState.Finished, TestHost.Find<UIAnimation>("Lobby/CreditPanel/Credits").state);
    }

    [Fact]
    public void EaseEndsAndMiddle()
    {
        Assert.Equal(0f, EaseFunction.Linear(0f));
        Assert.Equal(0.5f, EaseFunction.Linear(0.5f));
        // The unit forms take t from 0 to 1: QuadraticIn(0.5) = 0.25 and QuadraticOut(0.5) = 1 −
        // 0.25 = 0.75.
        Assert.Equal(0.25f, EaseFunction.QuadraticIn(0.5f));
        Assert.Equal(0.75f, EaseFunction.QuadraticOut(0.5f));
        Assert.Equal(1f, EaseFunction.QuadraticOut(1f));
        // The InOut curves switch halves at 0.5. The value just below 0.5 and the value at 0.5
        // must agree to two decimals, so the two halves meet.
        Assert.Equal(0.5f, EaseFunction.QuadraticInOut(0.4999f), 2);
        Assert.Equal(0.5f, EaseFunction.QuadraticInOut(0.5f));
        Assert.Equal(0.5f, EaseFunction.CubicInOut(0.4999f), 2);
        Assert.Equal(0.5f, EaseFunction.CubicInOut(0.5f));
        // Over a duration: start at 0, start + value at the end, and the middle of each curve.
        Assert.Equal(10f, EaseFunction.Linear(0f, 2f, 10f, 20f));
        Assert.Equal(20f, EaseFunction.Linear(1f, 2f, 10f, 20f));
        // The arguments are time, duration, start and change: QuadraticIn(1, 2, 10, 20) = 10 + 20
        // × (1/2)² = 15, and QuadraticOut gives 10 + 20 × 0.75 = 25.
        Assert.Equal(15f, EaseFunction.QuadraticIn(1f, 2f, 10f, 20f));
        Assert.Equal(25f, EaseFunction.QuadraticOut(1f, 2f, 10f, 20f));
        Assert.Equal(30f, EaseFunction.QuadraticOut(2f, 2f, 10f, 20f));
        Assert.Equal(20f, EaseFunction.QuadraticInOut(1f, 2f, 10f, 20f));
        Assert.Equal(30f, EaseFunction.QuadraticInOut(2f, 2f, 10f, 20f));
    }
}
