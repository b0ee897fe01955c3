/*
 * Swaps the atlas on this object's UISprite to match the selected language, taking it from either
 * the UI or the MJ atlas array on MjGameControl according to isUIAtlas. The swap runs each time
 * the object is enabled and each time the language-update event fires; the handler is subscribed
 * in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class LocalizedSprite : MonoBehaviour
{
    public bool isUIAtlas;
    public bool pixelPerfect;
    UISprite sprite;

    void Awake()
    {
        SystemSettings.SettingData.instance.onLanguageUpdate += this.checkLocalization;
    }

    void OnDestroy()
    {
        SystemSettings.SettingData.instance.onLanguageUpdate -= this.checkLocalization;
    }

	void OnEnable () {
        checkLocalization();
	}

    void checkLocalization()
    {
        // Until MjGameControl exists nothing changes, so an earlier enable keeps the current atlas
        // until the next enable or language event.
        if (MjGameControl.instance == null)
            return;
        
        if (sprite == null)
        {
            sprite = GetComponent<UISprite>();
        }

        // 用遊戲設定切換語言版本
        if (SystemSettings.SettingData.instance.language == "zh-tw")
        {
            sprite.atlas = this.isUIAtlas ? MjGameControl.instance.UIAtlases[0] : MjGameControl.instance.MJAtlases[0];
        }
        else if (SystemSettings.SettingData.instance.language == "en")
        {
            sprite.atlas = this.isUIAtlas ? MjGameControl.instance.UIAtlases[1] : MjGameControl.instance.MJAtlases[1];
        }
        else if (SystemSettings.SettingData.instance.language == "jp")
        {
            sprite.atlas = this.isUIAtlas ? MjGameControl.instance.UIAtlases[2] : MjGameControl.instance.MJAtlases[2];
        }
        else
        {
            // Any language other than the three above falls back to index 0, the same atlas as
            // zh-tw.
            sprite.atlas = this.isUIAtlas ? MjGameControl.instance.UIAtlases[0] : MjGameControl.instance.MJAtlases[0];
        }

        // Resizing runs after the swap so the size follows the sprite as found in the newly
        // assigned atlas.
        if (pixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }
}
