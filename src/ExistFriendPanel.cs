/*
 * Shows the friend list in a scroll view, using a fixed pool of FriendButt rows that are rebound
 * as the list scrolls. When the panel's y passes 1.8 rows, the window moves down one friend; when
 * it drops below half a row, the window moves back up. Each move shifts the panel and its clip
 * offset by one row so the view doesn't jump. OpenScrollView chooses between the list and an empty
 * message and resets the window to the top, and OnDataModify runs it again after the list changes.
 */
using UnityEngine;
using ZallaDexLogin;

public class ExistFriendPanel : MonoBehaviour
{
    /// <summary>
    /// Static handle to the sendMail object, set in Awake.
    /// </summary>
    public static GameObject SendMail;
    public UIPanel myPanel;
    public Transform panelTrans;
    public FriendButt[] buttons = new FriendButt[8];
    private float rowHeight = 90f;
    private int start;
    public GameObject m_DataScrollView;
    public GameObject m_emptyDataMessage;
    public GameObject sendMail;

    public ButtonRadioSwitchPanel m_CahngePageButton ;  

    private bool m_IsHaveData = false;

    void Awake()
    {
        SendMail = sendMail;
    }
    void OnEnable()
    {

        OpenScrollView(GameServer.FriendList.Length > 0);

    }

    void OnDisable()
    {
        UITooltip.Hide();
    }

    void Update() {
        if (!m_IsHaveData)
            return;
        // With rowHeight 90, the window flips down once y passes 162 and flips up once y drops
        // below 45.
        if (panelTrans.localPosition.y > rowHeight * 1.8f)
        {
            flipDown();
        }
        else if (panelTrans.localPosition.y < rowHeight * 0.5f && start > 0)
        {
            flipUp();
        }
    }

    void flipDown()
    {
        // Stops once the last friend is in the pool: with 10 friends and 8 rows, start reaches at
        // most 2.
        if (start + buttons.Length >= GameServer.FriendList.Length)
            return;
        start++;
        SetDataToButton();
        // The panel moves down one row while the clip moves up by the same amount, so the rebound
        // rows appear where the old ones were.
        panelTrans.localPosition -= new Vector3(0f, rowHeight, 0f);
        myPanel.clipOffset += new Vector2(0f, rowHeight);
    }

    void flipUp()
    {
        start--;
        SetDataToButton();
        panelTrans.localPosition += new Vector3(0f, rowHeight, 0f);
        myPanel.clipOffset -= new Vector2(0f, rowHeight);
    }

    void SetDataToButton()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Rows past the end of the list are disabled rather than left showing stale friends.
            if (start + i < GameServer.FriendList.Length)
            {
                Friend f = GameServer.FriendList[start + i];
                buttons[i].Setup(f, FriendPanelType.Friend);
            }
            else
            {
                buttons[i].disable();
            }
        }
    }

    public void OnDataModify() {
        
        OpenScrollView( GameServer.FriendList.Length > 0 );
    }

    private void OpenScrollView( bool iOpen ) {
        if ( iOpen )
        {
            m_IsHaveData = true; 
            m_DataScrollView.SetActive( true );
            m_emptyDataMessage.SetActive( false );
            start = 0;
            SetDataToButton();
            panelTrans.localPosition = Vector3.zero;
            myPanel.clipOffset = new Vector2(0, 0);
        }
        else
        {
            m_IsHaveData = false;
            m_DataScrollView.SetActive( false );
            m_emptyDataMessage.SetActive( true );
        }

    }

    public void OnToSearchButtonClick() {
        
        m_CahngePageButton.OnPress( true ) ;
    }

}
