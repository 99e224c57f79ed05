/*
 * Shows the player's coin total, read from PlayerPrefs key "PlayerCoin", in the child "num" text,
 * and counts up to it when told an amount was just added. OnEnable subscribes RefreshCoin to
 * UIMgr.Instance.refreshUI, and OnDisable removes it. Start looks up the text and the "icon"
 * ScaleAction and draws the first value. RefreshCoin chooses the step size and delay, and the
 * DelayAddCoin coroutine moves dynamicCoin toward targetCoin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Coin : MonoBehaviour
{
    private Text numText;
	private ScaleAction iconScale;

    private int dynamicCoin;
    private int targetCoin;
    private float animTime = 0.5f;
    private int increment = 2;

    void OnEnable()
    {
        UIMgr.Instance.refreshUI += RefreshCoin;
    }

    void OnDisable()
    {
        UIMgr.Instance.refreshUI -= RefreshCoin;
    }

	void Start ()
	{
        numText = transform.Find("num").GetComponent<Text>();
		iconScale = transform.Find("icon").GetComponent<ScaleAction>();

        RefreshCoin(RefreshUIType.Coins);
	}

    /// <summary>
    /// animNum is the amount just added, so the count starts that far below the stored total; the
    /// default 0, or any negative value, sets the text straight to the total.
    /// </summary>
    void RefreshCoin(RefreshUIType uiType, int animNum = 0)
    {
        targetCoin = PlayerPrefs.GetInt("PlayerCoin");
        if (animNum > 0)
        {
            dynamicCoin = targetCoin - animNum;
            increment = 2;
            if (animNum > 50) // 如果区别的值太大，做动画可能会很耗时，所以这里设置了每次变化的具体数值
                increment = Mathf.FloorToInt(animNum / 50);
            // Example: animNum 200 gives increment 4 and delay min(0.5*4/200, 0.1) = 0.01 s, so 50
            // steps take about 0.5 s; animNum 10 gives increment 2 and delay 0.1 s, so 5 steps.
            float delayTime = Mathf.Min(animTime * increment / animNum, 0.1f); // 防止coin增速太大
            // A count-up still running gives way to the new one.
            StopAllCoroutines();
            StartCoroutine(DelayAddCoin(delayTime));

            iconScale.times = 2;
        }
        else
        {
            numText.text = targetCoin.ToString();
        }
    }

    IEnumerator DelayAddCoin(float delayTime)
    {
        while (dynamicCoin < targetCoin)
        {
            yield return new WaitForSeconds(delayTime);
            // Min clamps the last step so the display ends exactly on targetCoin even when
            // increment does not divide the gap.
            dynamicCoin = Mathf.Min(dynamicCoin + increment, targetCoin);
            numText.text = dynamicCoin.ToString();
        }
    }
}
