using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StoreManager : MonoBehaviour
{
	public bool useEPIN;

	// Set by CreditCardPayment on this object: 2 paid, 3 declined, 4 expiry date, 5 CVV, 6 card number, 7 e-mail.
	public int creditCardStatus;
	public string creditCardMessage;

	private static string[] creditCardTexts = { "", "", "Purchase complete", "Payment declined", "Invalid expiry date", "Invalid security code", "Invalid card number", "Invalid e-mail address" };

	public virtual void setCreditCardStatus(Hashtable data)
	{
		creditCardStatus = (int)data["status"];
		// The message comes only after a charge was tried.
		creditCardMessage = data["message"] + string.Empty;
	}

	public virtual void OnGUI()
	{
		if (creditCardStatus != 0) {
			GUILayout.Label(creditCardTexts[creditCardStatus] + (creditCardMessage == string.Empty ? string.Empty : ": " + creditCardMessage));
		}
	}

	// The time left, as "2d 5h" or "2h 5m".
	public static string formatExpiration(float secondsLeft)
	{
		TimeSpan left = TimeSpan.FromSeconds(Mathf.Max(0f, secondsLeft));
		if (left.Days > 0)
		{
			return left.Days + "d " + left.Hours + "h";
		}
		return left.Hours + "h " + left.Minutes + "m";
	}
}
