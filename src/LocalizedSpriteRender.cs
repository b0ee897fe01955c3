/*
 * Swaps the SpriteRenderer's sprite by the current language: sprites[1] for "en" and sprites[0]
 * for any other language. The sprite is updated on Start, on each enable and whenever the language
 * changes.
 */
using UnityEngine;
using SystemSettings;
public class LocalizedSpriteRender : MonoBehaviour
{
    public Sprite[] sprites;
    public bool pixelPerfect;
    SpriteRenderer renderer;
    // Use this for initialization
    void Start()
    {
        checkLocalization();
        SettingData.instance.onLanguageUpdate += checkLocalization;
    }
    void OnDestroy()
    {
        SettingData.instance.onLanguageUpdate -= checkLocalization;
    }

    void Update()
    {
    }

    void OnEnable()
    {
        checkLocalization();
    }

    void checkLocalization()
    {
        // Until MjGameControl.instance exists, this returns before touching the renderer, so early
        // calls leave the sprite as it is.
        if (MjGameControl.instance == null)
            return;
        
        // The renderer is fetched lazily because OnEnable runs before Start.
        if (renderer == null)
            renderer = GetComponent<SpriteRenderer>();
        if (SystemSettings.SettingData.instance.language == "zh-tw")
        {
            renderer.sprite = sprites[0];
        }
        else if (SystemSettings.SettingData.instance.language == "en")
        {
            renderer.sprite = sprites[1];
        }
        else
        {
            renderer.sprite = sprites[0];
        }
    }
}
