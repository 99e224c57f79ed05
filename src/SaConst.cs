/*
 * Shared constants: the full-lives notification id and text, the life cap and recovery seconds
 * used by SaRecovery, coin packs and prices, store ids, and PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaConst {
	public const int notificationId = 1000;
	public const string notificationDes = "Your lives have been full, you can continue to play the games.";
	public const int maxTimes = 10;
	/// <summary>
	/// Seconds per regained life; 300 gives one life every five minutes.
	/// </summary>
	public const int recorveySecs = 300;
	public const string appId = "ballmania";
	public const string shareLink = "https://play.google.com/store/apps/details?id=com.example.android.funballs";

	public const string tapjoy_levelActionId = "";

	/// <summary>
	/// buyCoins, money and skus each hold three entries in matching order.
	/// </summary>
	public static readonly int[] buyCoins = new int[3] { 1000, 2500, 20000 };
	public static readonly float[] money = new float[3] { 0.99f, 1.99f, 9.99f };
	public static readonly string[] skus = new string[3] { "ballmania.coin1", "ballmania.coin2", "ballmania.coin3" };
	
	public const string sta_country_codes = "US,CA,AU,GB,DE,FR";
	public const string shareQuote = "It is a fantastic game, come and join us!";
	
	/// <summary>
	/// PlayerPrefs key under which SaGameData saves its heart stamp.
	/// </summary>
	public const string kSaGameData = "SaGameData";
	public const string kSaGameConfig = "SaGameConfig";
	
	public const int videoCoin = 200;
	public const int videoHearts = 5;
}
