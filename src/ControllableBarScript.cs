/*
 * Sets an NGUI slider's value clamped to 0 to 1, falling back to the slider on this object when
 * none is assigned.
 */
using UnityEngine;

public class ControllableBarScript : MonoBehaviour 
{
	[SerializeField]
	private UISlider slider;
	
	// Use this for initialization
	void Start () 
	{
		if(slider==null)
		{
			slider = GetComponent<UISlider>();
		}
	}
	
	public void SetSlider(float f)
	{
		f=Mathf.Clamp(f, 0.0f, 1.0f);
		slider.value=f;
	}
}
