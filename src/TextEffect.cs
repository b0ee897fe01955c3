/*
 * Shows one message at a time on a single label object made on first use, and deactivates that
 * object three seconds after the latest Notice; Release destroys it so the next Notice makes a new
 * one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A notice label that shows a message for a few seconds.
/// </summary>
public class TextEffect : MonoBehaviour
{
    private static TextEffect notice;
    private UILabel label;
    private Coroutine hiding;

    public static void Notice(string text)
    {
        if (notice == null)
        {
            GameObject go = new GameObject("TextEffect");
            notice = go.AddComponent<TextEffect>();
            notice.label = go.AddComponent<UILabel>();
        }
        notice.gameObject.SetActive(true);
        notice.label.text = text;
        // Cancelling the earlier hide restarts the three seconds for the new text, so an older
        // timer cannot hide it early.
        if (notice.hiding != null)
            notice.StopCoroutine(notice.hiding);
        notice.hiding = notice.StartCoroutine(notice.HideLater());
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(3f);
        gameObject.SetActive(false);
    }

    public static void Release()
    {
        if (notice != null)
            Destroy(notice.gameObject);
        notice = null;
    }
}
