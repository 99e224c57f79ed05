/*
 * Card-flip bonus awarding coins or lives. Start shows the card set chosen by type and calls
 * Reset, which shuffles card positions. The cards flip face down at 1.5 s, the set spins from 3 s
 * for 2.5 to 3.5 s, and only then can a card be clicked. A click flips the chosen card after 0.5 s
 * and the rest 2 s later, then shows the done button and may show an interstitial. OnClose passes
 * the result to callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public delegate void OnFlopFinish(int resultNum);

public class FlopPanel : SaNativeDlg 
{
	[HideInInspector]
	public FlopType type;
	public OnFlopFinish callback;
	
	public GameObject doneGO;
	public Transform[] coins;
	public Transform[] hearts;
	Transform[] cards;
	public Transform[] coinEffects;
	public Transform[] heartEffects;
	Transform[] cardEffects;
	public AudioClip selectSound;

	const float speedMin = 200f;
	const float speedMax = 300f;
	const float timeMin = 2.5f;
	const float timeMax = 3.5f;
	/// <summary>
	/// Rewards follow card index, not screen position, so coin card 2 always gives 100; shuffling
	/// only moves where each card sits.
	/// </summary>
	int[] coinNum = new int[] {50, 75, 100, 150, 200};
	int[] heartNum = new int[] {1, 2, 3, 4, 5};
	int resultNum;

	bool rotating;
	float rotationSpeed;
	float rotationTime;
	float timer;

	protected void Start()
	{
		base.Start();
		cards = type == FlopType.Coin ? coins : hearts;
		cardEffects = type == FlopType.Coin ? coinEffects : heartEffects;
		
		coins[0].parent.gameObject.SetActive(type == FlopType.Coin);
		hearts[0].parent.gameObject.SetActive(type == FlopType.Heart);
		Reset();
	}

	void Reset()
	{
		doneGO.SetActive(false);
		
		rotationSpeed = Random.Range(speedMin, speedMax);
		rotationTime = Random.Range(timeMin, timeMax);
		// Half the time the spin runs the other way.
		if (Random.Range(0f, 1f) > 0.5f)
		{
			rotationSpeed = -rotationSpeed;
		}
		
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].GetComponent<Button>().interactable = false;
			// Swaps each card's position with a randomly chosen card; when i equals index no swap
			// is needed.
			int index = Random.Range(0, cards.Length);
			if (i != index)
			{
				Vector3 pos = cards[i].localPosition;
				cards[i].localPosition = cards[index].localPosition;
				cards[index].localPosition = pos;
			}
		}
		
		StartCoroutine(FlopToBack());
		StartCoroutine(StartAnimation());
	}

	IEnumerator FlopToBack()
	{
		yield return new WaitForSeconds(1.5f);
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].GetComponent<ImageAnimation>().times = 1;
		}
	}
	
	IEnumerator StartAnimation()
	{
		yield return new WaitForSeconds(3f);
		rotating = true;
	}
	
	void Update()
	{
		if (rotating)
		{
			timer += Time.deltaTime;
			if (timer > rotationTime)
			{
				StopAnimation();
			}
			else
			{
				Transform parent = cards[0].parent;
				// Rotates the parent about the z axis in degrees per second and turns each card
				// back by the same amount, so the cards circle while staying upright.
				Vector3 velocity = Vector3.back * rotationSpeed * Time.deltaTime;
				parent.Rotate(velocity);
				for (int i = 0; i < cards.Length; i++)
				{
					cards[i].Rotate(- velocity);
				}
			}
		}
	}
	
	void StopAnimation()
	{
		timer = 0;
		rotating = false;
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].GetComponent<Button>().interactable = true;
		}
	}
	
	public void OnClickCard(int cardIndex)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].GetComponent<Button>().interactable = false;
		}
		StartCoroutine(FlopSelectCard(cardIndex));
		StartCoroutine(FlopOtherCards(cardIndex));
	}

	IEnumerator FlopSelectCard(int cardIndex)
	{
		yield return new WaitForSeconds(0.5f);
		if (null != SaUIMgr.Current)
		{
			SaUIMgr.Current.PlayButtonSound();
		}
		Transform card = cards[cardIndex];
		card.GetComponent<ImageAnimation>().revert = true;
		card.GetComponent<ImageAnimation>().times = 1;
		Transform cardEffect = cardEffects[cardIndex];
		cardEffect.gameObject.SetActive(true);
		cardEffect.GetComponent<ImageAnimation>().times = 1;
		// resultNum stays 0 until a card is chosen, so closing earlier reports 0.
		resultNum = type == FlopType.Coin ? coinNum[cardIndex] : heartNum[cardIndex];
	}

	IEnumerator FlopOtherCards(int cardIndex)
	{
		yield return new WaitForSeconds(2f);
		for (int i = 0; i < cards.Length; i++)
		{
			if (i != cardIndex)
			{
				Transform card = cards[i];
				card.GetComponent<ImageAnimation>().revert = true;
				card.GetComponent<ImageAnimation>().times = 1;
			}
		}
		StartCoroutine(ShowButton(cardIndex));
	}
	
	IEnumerator ShowButton(int cardIndex)
	{
		yield return new WaitForSeconds(2f);
		Transform card = cards[cardIndex];
		Transform effect = card.Find("effect");
		effect.gameObject.SetActive(true);
		effect.GetComponent<ImageAnimation>().times = -1;
		doneGO.SetActive(true);
		if (null != SaGameConfig.Current && DDJni.IsInterstritialOnlyReady())
		{
			int adid = type == FlopType.Coin ? SaStaRecord.ad_inter_flop_coin : SaStaRecord.ad_inter_flop_life;
			string token = DGSta.GetToken(adid, -1);
			// The config value works as a percentage: with 30, about 30 of 100 draws take the full
			// interstitial when one exists; otherwise the interstitial-only ad is shown.
			bool fullInterstitial = Random.Range(0, 100) < SaGameConfig.Current.GetFlopInterstitialPR();
			if (fullInterstitial && DDJni.HasInterstitial())
			{
				SaGameConfig.Current.ShowInterstritial(token, false);
			}
			else if (DDJni.IsInterstritialOnlyReady())
			{
				SaGameConfig.Current.ShowInterstritialOnly(token, false);
			}
		}
	}
	
	public void OnClose()
	{
		if (null != SaUIMgr.Current)
		{
			SaUIMgr.Current.PlayButtonSound();
		}
		if (callback != null)
		{
			callback(resultNum);
		}
		Destroy(gameObject);
	}
}
