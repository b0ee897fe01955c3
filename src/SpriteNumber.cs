/*
 * Draws a number as a row of digit sprites, each named by the prefix plus one digit, with
 * separator objects between groups. The numeric overloads convert with ToString first.
 */
using UnityEngine;
using ChessItem;
using Newtonsoft.Json;
public class SpriteNumber : MonoBehaviour {
	public string m_HeadText;
	public UISprite[] m_Number;
	public GameObject[] m_Dot;
	
	public UITable m_Table;
	public UIGrid m_Grid;
	
	public void SetNumber(long i_num)
	{
		SetNumber (i_num.ToString());
	}
	
	
	public void SetNumber(int i_num)
	{	
		SetNumber (i_num.ToString());
	}
	
	
	public void SetNumber(ulong i_num)
	{
		SetNumber (i_num.ToString());
	}
	
	
	public void SetNumber(string i_numText)
    {
        // Slot 0 holds the last digit, so digits fill from right to left. For example, "1234" sets
        // slots 0 to 3 to 4, 3, 2 and 1 and hides the rest. Digits beyond the last slot are
        // dropped.
        for (int i = 0; i < m_Number.Length; i++) {
            if (i_numText.Length > i) {
                m_Number[i].gameObject.SetActive(true);
                m_Number[i].spriteName = m_HeadText + (i_numText[i_numText.Length - i - 1]);
            } else {
                m_Number[i].gameObject.SetActive(false);
            }
        }
		
        // Shows one separator per full group of three after the first digit. Lengths 4 to 6 give
        // one and length 7 gives two; an empty string gives 0.
        long dotNums = (i_numText.Length - 1) / 3;
        for (int i = 0; i < m_Dot.Length; i++) {
            m_Dot[i].SetActive(i < dotNums);
        }
		
		if( m_Table != null )
		{
			m_Table.repositionNow = true;
		}
		if( m_Grid != null )
		{
			m_Grid.repositionNow = true;
		}
	}

}
