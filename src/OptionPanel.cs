/*
 * Keeps the music and sound-effect controls in step with the saved settings. On enable, each
 * slider shows the stored volume when its ON toggle is set and 0 when its OFF toggle is set. The
 * slider callbacks store the new volume, apply it, save, and set the toggle pair to match.
 */
using SystemSettings;
using UnityEngine;
public class OptionPanel : MonoBehaviour {
	[SerializeField]
	private UIToggle bgmON;
	[SerializeField]
	private UIToggle bgmOFF;
	[SerializeField]
	private UISlider bgmVolume;
	[SerializeField]
	private float bgm;
	
	[SerializeField]
	private UIToggle soundON;
	[SerializeField]
	private UIToggle soundOFF;
	[SerializeField]
	private UISlider soundVolume;
	[SerializeField]
	private float sound;

	// Use this for initialization
	private void OnEnable(){
		if(bgmON.value){
			bgmVolume.value = SystemSettings.SettingData.instance.musicVolume;
		} else if(bgmOFF.value){
			bgmVolume.value = 0;
		}
		if(soundON.value){
            soundVolume.value = SystemSettings.SettingData.instance.sfxVolume;
		} else if(soundOFF.value){
			soundVolume.value = 0;
		}
	}
	public void BGMVolumeChange(){
		// NGUI sets UIProgressBar.current only while a slider's change callback runs, so a call
		// from elsewhere does nothing.
		if(UIProgressBar.current!=null)
		{
			bgm=UIProgressBar.current.value;
			SystemSettings.SettingData.instance.musicVolume =  bgm;
            SystemSettings.SoundSettings.updateVolume();
			MjSave.save();
			// Any volume above 0 turns the ON toggle on. Exactly 0, for example after dragging the
			// slider fully left, turns OFF on instead.
			if (bgm>0.0f)
			{
				bgmOFF.Set(false);
				bgmON.Set(true);
			} else {
				bgmOFF.Set(true);
				bgmON.Set(false);
			}
		}
	}
	public void SoundVolumeChange(){
		if(UIProgressBar.current!=null)
		{
			sound=UIProgressBar.current.value;
			SystemSettings.SettingData.instance.sfxVolume = sound;
			SystemSettings.SoundSettings.updateVolume();
			MjSave.save();
			if (sound>0.0f)
			{
				soundOFF.Set(false);
				soundON.Set(true);
			} else {
				soundOFF.Set(true);
				soundON.Set(false);
			}
		}
	}
}
