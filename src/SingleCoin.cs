/*
 * Shows the player's coin total from PlayerPrefs. It listens to the UI manager's refreshUI event
 * only while enabled and reacts only to coin refreshes. A positive animNum makes a coroutine count
 * up from total minus animNum to the total.
 */
using UnityEngine;
using System.Collections;

public class SingleCoin : MonoBehaviour {
    public ArtText numText;

    private int dynamicCoin;
    private int targetCoin;
    private float animTime = 0.5f;
    private int increment = 2;
    /// <summary>
    /// The subscription is skipped when no UI manager exists yet. It pairs with the removal in
    /// OnDisable, so a disabled counter gets no events.
    /// </summary>
    private void OnEnable() {
        if (null != SaUIMgr.Current) {
            SaUIMgr.Current.refreshUI += RefreshCoin;
        }
        RefreshCoin(RefreshUIType.Coins);
    }

    private void OnDisable() {
        if (null != SaUIMgr.Current) {
            SaUIMgr.Current.refreshUI -= RefreshCoin;
        }
    }

    void Start() {
        RefreshCoin(RefreshUIType.Coins);
    }

    void RefreshCoin(RefreshUIType uiType, int animNum = 0) {
        if (uiType == RefreshUIType.Coins) {
            targetCoin = PlayerPrefs.GetInt("PlayerCoin");
            if (animNum > 0) {
                dynamicCoin = targetCoin - animNum;
                increment = 2;
                // animNum / 50 is integer division, so 120 coins steps by 2 and 200 steps by 4.
                if (animNum > 50) {
                    // Above 50 coins the step grows so the count takes about 50 steps, e.g. 200
                    // coins steps by 4.
                    increment = Mathf.FloorToInt(animNum / 50);
                }
                // Each step takes 0.5 s × increment ÷ animNum, capped at 0.1 s. For example, 20
                // coins step by 2 every 0.05 s, and 5 coins would give 0.2 s, capped to 0.1 s.
                float delayTime = Mathf.Min(animTime * increment / animNum, 0.1f);
                // A count-up still running gives way to the new one.
                StopAllCoroutines();
                StartCoroutine(DelayAddCoin(delayTime));
            } else {
                numText.text = targetCoin.ToString();
            }
        }
    }

    IEnumerator DelayAddCoin(float delayTime) {
        while (dynamicCoin < targetCoin) {
            yield return new WaitForSeconds(delayTime);

            // Min makes the last step land exactly on the target, even when the increment
            // overshoots.
            dynamicCoin = Mathf.Min(dynamicCoin + increment, targetCoin);
            numText.text = dynamicCoin.ToString();
        }
    }
}
