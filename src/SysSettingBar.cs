/*
 * Runs a slide-out settings bar: the setting button and arrow move a four-state machine that
 * Update animates between the closed and open positions. The function buttons toggle music and
 * sound, cycle the speed through 1, 2 and 3, and cycle the language, and each saves through
 * MjSave. A language change then fetches text from the server and raises onLanguageUpdate, which
 * LocalizedSprite listens to.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysSettingBar : MonoBehaviour 
{
    public float m_NowTime;
    public float m_MaxTime;
    public MoveState m_State;
    public Vector3 m_OpenPos;
    public Vector3 m_ClosePos;
    public Transform m_MovePanel;
    public UISprite m_Arrow;
    public GameObject m_fuctionGroup;
    public GameObject m_SettingButton;
    public GameObject m_BackWallButton;
    public GameObject m_MusicButton;
    public GameObject m_SoundButton;
    public GameObject m_SpeedButton;
    public GameObject m_LanguageButton;
    public GameObject m_ExitButton;
    public UILabel m_musicSwitch;
    public UILabel m_soundSwitch;
    public UILabel m_speedValue;

    private List<string> languages;
    public SysSettingBar()
    {
        // The list order is the cycle order used by OnLanguageClick.
        languages = new List<string> { "zh-tw", "en", "jp" } ;
    }

    void Start ()
    {
        m_MovePanel.localPosition = m_ClosePos;
        m_State = MoveState.CloseStop;
        m_NowTime = 0;
        m_Arrow.flip = UIBasicSprite.Flip.Nothing;
        m_fuctionGroup.SetActive(false);
        m_BackWallButton.SetActive(false);

        UIEventListener.Get(m_SettingButton).onClick = this.OnSettingClick;
        UIEventListener.Get(m_Arrow.gameObject).onClick = this.OnSettingClick;
        UIEventListener.Get(m_BackWallButton).onClick = this.OnBackWallClick;
        m_MusicButton.AddComponent<ButtonGeneric>().Setup(new EventDelegate(OnMusicClick), "Click");
        m_SoundButton.AddComponent<ButtonGeneric>().Setup(new EventDelegate(OnSoundClick), "Click");
        m_SpeedButton.AddComponent<ButtonGeneric>().Setup(new EventDelegate(OnSpeedClick), "Click");
        m_LanguageButton.AddComponent<ButtonGeneric>().Setup(new EventDelegate(OnLanguageClick), "Click");
        UIEventListener.Get(m_ExitButton).onClick = this.OnExitClick;
    }
	
	void Update () 
    {
      if (m_State == MoveState.OpenMove)
      {
          // Unscaled time keeps the slide independent of Time.timeScale.
          m_NowTime += Time.unscaledDeltaTime;
          // t is the fraction of the move done: with m_MaxTime 0.5 and m_NowTime 0.25 the panel is
          // halfway.
          float t = m_NowTime / m_MaxTime;
          if (m_NowTime > m_MaxTime)
          {
              m_MovePanel.localPosition = m_OpenPos;
              m_State = MoveState.OpenStop;
              m_NowTime = m_MaxTime;
          }
          else
          {
              m_MovePanel.localPosition = Vector3.Lerp(m_ClosePos, m_OpenPos, t);
          }
      }
      else  if (m_State == MoveState.CloseMove)
      {
          // Closing runs the same timer backward from its current value, so reversing mid-move
          // continues from where the panel is instead of jumping.
          m_NowTime -= Time.unscaledDeltaTime;
          float t = m_NowTime / m_MaxTime;
          if (m_NowTime < 0)
          {
              m_MovePanel.localPosition = m_ClosePos;
              m_State = MoveState.CloseStop;
              m_NowTime = 0;
              // The function group and back wall are hidden only once the panel is fully closed.
              m_fuctionGroup.SetActive(false);
              m_BackWallButton.SetActive(false);
          }
          else
          {
              m_MovePanel.localPosition = Vector3.Lerp(m_ClosePos, m_OpenPos, t);
          }
      }
    }

    public void SetMusicSwitch(string i_text)
    {
        m_musicSwitch.text = i_text;
    }

    public void SetSoundSwitch(string i_text)
    {
        m_soundSwitch.text = i_text;
    }

    public void SetSpeedValue(string i_text)
    {
        m_speedValue.text = i_text;
    }

    void OnSettingClick( GameObject i_Go)
    {
        // Only a fully closed bar refreshes the labels and shows the function group; reversing a
        // close keeps the group already visible, and an open or opening bar starts closing.
        if (m_State == MoveState.CloseStop)
        {
            // A volume of exactly 0 shows OFF; any other value shows ON.
            m_musicSwitch.text = SystemSettings.SettingData.instance.musicVolume == 0f ? "OFF" : "ON";
            m_soundSwitch.text = SystemSettings.SettingData.instance.sfxVolume == 0f ? "OFF" : "ON";
            m_speedValue.text = ((int)SystemSettings.SettingData.instance.sensitivity).ToString();
            m_fuctionGroup.SetActive(true);
            m_BackWallButton.SetActive(true);
            m_State = MoveState.OpenMove;
            m_Arrow.flip = UIBasicSprite.Flip.Vertically;
            return;
        }
        else if (m_State == MoveState.CloseMove)
        {
            m_BackWallButton.SetActive(true);
            m_State = MoveState.OpenMove;
            m_Arrow.flip = UIBasicSprite.Flip.Vertically;
            return;
        }
        else if (m_State == MoveState.OpenMove || m_State == MoveState.OpenStop)
        {
            m_BackWallButton.SetActive(false);
            m_State = MoveState.CloseMove;
            m_Arrow.flip = UIBasicSprite.Flip.Nothing;
        }
    }

    void OnBackWallClick( GameObject i_Go)
    {
        // The state is set whatever it was; from CloseStop m_NowTime is 0, so the next Update
        // drops below 0 and finishes closing at once.
        m_State = MoveState.CloseMove;
        m_Arrow.flip = UIBasicSprite.Flip.Nothing;
        m_BackWallButton.SetActive(false);
    }

    void OnMusicClick()
    {
        // The toggle only yields 0 or 1, so a volume of 0.5 set elsewhere becomes 0.
        SystemSettings.SettingData.instance.musicVolume = SystemSettings.SettingData.instance.musicVolume == 0f ? 1f : 0f;
        m_musicSwitch.text = SystemSettings.SettingData.instance.musicVolume == 0f ? "OFF" : "ON";
        SystemSettings.SoundSettings.updateVolume();
        MjSave.save();
    }

    void OnSoundClick()
    {
        SystemSettings.SettingData.instance.sfxVolume = SystemSettings.SettingData.instance.sfxVolume == 0f ? 1f : 0f;
        m_soundSwitch.text = SystemSettings.SettingData.instance.sfxVolume == 0f ? "OFF" : "ON";
        SystemSettings.SoundSettings.updateVolume();
        MjSave.save();
    }

    void OnSpeedClick()
    {
        // Speed cycles 1, 2, 3, back to 1; any value below 2 moves to 2 and 2.5 moves to 3.
        if (SystemSettings.SettingData.instance.sensitivity >= 3f)
        {
            SystemSettings.SettingData.instance.sensitivity = 1f;
        }
        else if (SystemSettings.SettingData.instance.sensitivity >= 2f)
        {
            SystemSettings.SettingData.instance.sensitivity = 3f;
        }
        else
        {
            SystemSettings.SettingData.instance.sensitivity = 2f;
        }

        // The label shows only the integer part of the speed.
        m_speedValue.text = ((int)SystemSettings.SettingData.instance.sensitivity).ToString();

        MjSave.SetGameSpeed(SystemSettings.SettingData.instance.sensitivity);
        MjSave.save();
    }

    void OnLanguageClick()
    {
        // A language not in the list leaves the setting untouched. Otherwise the index wraps, so
        // jp goes back to zh-tw.
        if (languages.Contains(SystemSettings.SettingData.instance.language))
        {
            int i = languages.FindIndex(x => x == SystemSettings.SettingData.instance.language);
            ++i;
            if (i >= languages.Count)
                i = 0;

            SystemSettings.SettingData.instance.language = languages[i];
            MjSave.save(); 
            // The choice is saved and sent to the server before the text is fetched; sprites and
            // labels refresh only after the text arrives.
            ZallaDexLogin.GameServer.SetLang(SystemSettings.SettingData.instance.language);
            ZallaDexLogin.GameServer.getLanguage(OnLanguageLoaded);
        }
    }

    void OnLanguageLoaded(string error, string message)
    {
        // On error the language setting stays changed, but the text and sprites are not refreshed.
        if (error == null)
        {
            TextLocalization.Language.appendLanguage(message);
            if (SystemSettings.SettingData.instance.onLanguageUpdate != null)
            {
                SystemSettings.SettingData.instance.onLanguageUpdate();
            }
        }
    }

    void OnExitClick( GameObject i_Go)
    {
        Debug.Log("OnExitClick");
    }

    public enum MoveState
    {
        CloseStop,
        OpenMove,
        OpenStop,
        CloseMove
    }
}
