/*
 * Types out the intro story, one word per step in the English branch or one character per step in
 * the other, then shows the done button half a second after the last step. Done loads the level
 * scene. isEN is a private field initialised to true, so the English branch runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static Platform;

public class SingleStory : MonoBehaviour {
    public GameObject doneButton;
    Text contentText;
    string[] splitStrings;
    int subLen;
    float typeDelay;
    bool isEN = true;
    string wholeStr = string.Empty;

    void Start(){
        SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);

        contentText = transform.Find("text").GetComponent<Text>();
        if (isEN) {
            wholeStr = "Traveler, please save our planet because the Dark Mother is destroying this beautiful planet.";
            // The line splits into 14 words, so typing takes 14 steps at 0.15 s, about 2.1 s.
            splitStrings = wholeStr.Split(new char[] { ' ' });
            typeDelay = 0.15f;
        } else {
            wholeStr = "旅行者，请拯救我们的星球，黑暗之母正在摧毁这个美丽的星球。。。";
            typeDelay = 0.06f;
        }
        StartCoroutine(_Typing());
    }

    IEnumerator _Typing() {
        if (isEN) {
            while (subLen < splitStrings.Length) {
                yield return new WaitForSeconds(typeDelay);
                subLen += 1;

                // The text is rebuilt from the first word each step, and every word, including the
                // last, is followed by a space.
                contentText.text = string.Empty;
                for (int i = 0; i < subLen; ++i) {
                    contentText.text += splitStrings[i] + " ";
                }
            }
            if (subLen >= splitStrings.Length) {
                StartCoroutine(_ShowDoneButton());
            }
        } else {
            while (subLen < wholeStr.Length) {
                yield return new WaitForSeconds(typeDelay);
                subLen += 1;
                // Each 0.06 s step reveals one more character of the whole string.
                contentText.text = wholeStr.Substring(0, subLen);
            }
            if (subLen >= wholeStr.Length) {
                StartCoroutine(_ShowDoneButton());
            }
        }
    }
	
    IEnumerator _ShowDoneButton(){
        yield return new WaitForSeconds(0.5f);
        doneButton.SetActive(true);
    }

    public void OnDone(){
        SaUIMgr.Current.PlayButtonSound();

        Global.LoadSingleLevel(0.2f);
    }
}
