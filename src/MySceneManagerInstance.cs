using UnityEngine;
using UnityEngine.SceneManagement;


public class MySceneManagerInstance : MonoBehaviour {

	public static  bool hadActive = false;

	// Use this for initialization
	void Start () 
	{
		if (!hadActive) 
		{
			hadActive = true;
		}
	}
	// additive load
	public void AdditiveLoad(int i)
	{
		// Scenes are added by build index; the current scenes stay loaded.
		SceneManager.LoadScene(i, LoadSceneMode.Additive);
	}
	
	// unload scene by index
	public void UnloadScene(int i)
	{
		// After the unload, every refresh listener runs, so views update against the remaining
		// scenes.
		SceneManager.UnloadScene (i);
		RefreshComponents.Refresh();
	}
	
}
