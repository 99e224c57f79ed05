using UnityEngine;

/// <summary>
/// Popup telling the player how many coins were added. Closing it hands animationCoin to the
/// callback, which lets the coin counter count up by that amount.
/// </summary>
public class AddCoin : MonoBehaviour
{
    public int animationCoin;
    public UIMgr.OnCloseAddCoin callback;

    public void OnClose()
    {
        UIMgr.Instance.PlayButtonSound();
        if (callback != null)
        {
            callback(animationCoin);
        }
        Destroy(gameObject);
    }
}
