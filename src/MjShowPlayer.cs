/*
 * Fills the host and player labels and shows the popup.
 */
using UnityEngine;

public class MjShowPlayer : MBehaviour {

    public UILabel host, players;

    public void Setup(string _host, string _players)
    {
        host.text = _host;
        players.text = _players;
        SetActive(true);
    }
}
