/*
 * Lists the battle records stored in PlayerPrefs as pooled buttons inside a scroll view. OnEnable
 * initializes the pool once and then rebuilds the list. UpdateBattleRecord reads the stored count,
 * recycles every button and fills one button per record key it finds. ClearAllRecord deletes the
 * record keys and recycles the buttons without rebuilding.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

using ChessItem;
	
public class BattleRecordPanel : MonoBehaviour {
	
	public GameObject recordButtonPrefab;
	public HashSet<BattleRecordButton> buttons;
	public GameObjectPool pool;
	/// <summary>
	/// Guards pool.Initialize so it runs only on the first enable; later enables only rebuild the
	/// list.
	/// </summary>
	private bool poolReady=false;
	
	public UIScrollView scrollView;
	// Use this for initialization
	void Start () {
		buttons = new HashSet<BattleRecordButton>();
	}
	void OnEnable()
	{
		if (!poolReady ) {
			pool.Initialize();
			poolReady = true;		
		}
		UpdateBattleRecord();
	}

	public void UpdateBattleRecord(){
		int BattleRecordCount = 0;
		if( PlayerPrefs.HasKey("battleRecordCount") )
			BattleRecordCount = PlayerPrefs.GetInt("battleRecordCount");
		pool.RecycleAll();

		// Walks from the highest index down, so the record with the highest index sits at the top.
		for(int i=BattleRecordCount-1;i>=0;i--)
		{		
		 	// Missing keys are skipped, but positions are computed from i, so a gap leaves an
		 	// empty row.
		 	if( PlayerPrefs.HasKey( "battleRecord"+i) )
			{
				GameObject buttonGO = pool.Get();
				// Rows step 120 units down from y=120: with a count of 3, i=2 lands at 120, i=1 at
				// 0 and i=0 at -120.
				buttonGO.transform.localPosition = Vector3.zero + new Vector3(0, 120, 0) -  new Vector3(0, 120, 0) * (BattleRecordCount - i - 1);
                buttonGO.transform.localScale = Vector3.one;
                buttonGO.SetActive(true);
				
				string record = PlayerPrefs.GetString("battleRecord"+i);
				BattleRecordButton button = buttonGO.GetComponent<BattleRecordButton>();
				
				// Keys 0 to 6 are read below, so a record missing any of them throws
				// KeyNotFoundException.
				Dictionary<int, string> buttonPara = 
					JsonConvert.DeserializeObject<Dictionary<int, string>>(record);
                button.SetSceneTempRecordName("battleRecord" + i);
				Debug.Log ( "battleRecord"+i + " "+ record );
				button.SetTime(buttonPara[4]);
				button.SetResult(buttonPara[5], buttonPara[6]);
				// Each name setter takes its pair in reverse key order: 1 then 0, and 3 then 2.
				button.SetName1( buttonPara[1] , buttonPara[0]);
				button.SetName2(buttonPara[3] , buttonPara[2]);
			}
		}
		
		scrollView.ResetPosition();
		return ;
	}
	
	public void ClearAllRecord(){
		// Removes only battleRecord0 through battleRecord9. The count is reset to 0 only when its
		// key already exists.
		for(int i=0;i<10;i++)
		{
			if( PlayerPrefs.HasKey("battleRecord"+i) ){
				PlayerPrefs.DeleteKey("battleRecord"+i);
			}
		}
		if( PlayerPrefs.HasKey("battleRecordCount") ){
			PlayerPrefs.SetInt("battleRecordCount", 0);
		}
		pool.RecycleAll();
	}
}
