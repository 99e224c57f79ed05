/*
 * Shows one tutorial note chosen by guideNoteNO, which Start reads, and closes after a short
 * delay. Notes 1 to 3 use their own dialog sprite with the prefab's text, while every other number
 * uses sprite 0 and, for 4 to 17, replaces the text. Closing is guarded so that repeated taps run
 * the delayed close once, which calls the optional callback and then destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using static Platform;

public class GuideNotePanel : MonoBehaviour
{
    public Image dialogImage;
    /// <summary>
    /// Index 0 is the shared frame and indexes 1 to 3 are whole notes, so notes 1 to 3 need at
    /// least four entries.
    /// </summary>
    public Sprite[] dialogSprites;
    public Text noteText;

    [HideInInspector]
    public int guideNoteNO = 0;

    public SaUIMgr.OnClosePopBox callback;

    /// <summary>
    /// Cleared on the first OnClose so that later taps during the delay start no second coroutine
    /// and no second callback.
    /// </summary>
    private bool canClose = true;

    // Use this for initialization
    void Start()
    {
        // Numbers 0 and above 17 fall to the else branch, showing sprite 0 and leaving noteText as
        // the prefab set it.
        if (guideNoteNO >= 1 && guideNoteNO <= 3)
        {
            dialogImage.sprite = dialogSprites[guideNoteNO];
        }
        else
        {
            dialogImage.sprite = dialogSprites[0];
            if (guideNoteNO == 4)
            {
                noteText.text = "The present color of the little ball is red.";
            }
            else if (guideNoteNO == 5)
            {
                noteText.text = "The front obstacle is composed of the red parts and blue parts.";
            }
            else if (guideNoteNO == 6)
            {
                noteText.text = "Try to control the little ball through the same color of area to get the emerald.";
            }
            else if (guideNoteNO == 7)
            {
                noteText.text = "Be careful not to touch the areas in different colors of the obstacle, try it again.";
            }
            else if (guideNoteNO == 8)
            {
                noteText.text = "Each level has some hidden gems. You can pass the level by collecting the target quantity of gems.";
            }
            else if (guideNoteNO == 9)
            {
                noteText.text = "Challenge the level with a limited time. The faster you pass the level the more energy stars you will get.";
            }
            else if (guideNoteNO == 10)
            {
                noteText.text = "Go forward in the direction of an arrow and collect all the gems that has been hidden everywhere.";
            }
            else if (guideNoteNO == 11)
            {
                noteText.text = "Here has recorded the energy stars you have collected and plot tasks as you challenged the level.";
            }
            else if (guideNoteNO == 12)
            {
                noteText.text = "Click here. Consume energy stars to restore the lawn.";
            }
            else if (guideNoteNO == 13)
            {
                noteText.text = "The map of the level has many directions. Try to challenge the level on the right.";
            }
            else if (guideNoteNO == 14)
            {
                noteText.text = "The shield prop can be used to resist an injury in the challenging of the level. Challenge the level by using one shield prop.";
            }
            else if (guideNoteNO == 15)
            {
                noteText.text = "The extra time prop can extend the challenging time of the level. Challenge the level by using one extra time prop.";
            }
            else if (guideNoteNO == 16)
            {
                noteText.text = "Once the little ball is touched by the discoloured potions, it will get the same color as the discoloured potions.";
            }
            else if (guideNoteNO == 17)
            {
                noteText.text = "碰触后会传送到某一个神奇的地方";
            }
        }
    }

    public void OnClose()
    {
        if (canClose)
        {
            canClose = false;
            StartCoroutine(_OnClose());
        }
    }

    private IEnumerator _OnClose()
    {
        // The close waits 0.2 seconds before the callback and the destroy.
        yield return new WaitForSeconds(0.2f);
        if (callback != null)
        {
            callback();
        }
        GameObject.Destroy(gameObject);
    }
}
