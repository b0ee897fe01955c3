/*
 * Requests the weekly leaderboard at Start. After a successful reply, it reads the player's weekly
 * rank from the game server and shows it through a SpriteNumber.
 */
using UnityEngine;
using ZallaDexLogin;
using Newtonsoft.Json;

public class WorldRankUpdate : MonoBehaviour {

	[SerializeField]
	private SpriteNumber spriteNumber;
	
	// Use this for initialization
	void Start () {
		GameServer.retreiveLeaderboard("week", this.CallBack);
	}

	public void CallBack(string error, string message){
		// On error the refresh is skipped and the display keeps its previous number.
		if( error != null ){
			Debug.Log (error);
			return;
		}
		if( message != null )
			Debug.Log (message);
		Refresh();
	}

	public void Refresh(){
		Ranking[] allRecords = GameServer.readLeaderboard("week");
		int myRank = GameServer.readMyRank("week");
		int myScore = GameServer.readMyScore("week");

		spriteNumber.SetNumber(myRank);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
