// Stand-in for the Paymentwall Unity SDK's PWOneTimeToken and PWCharge (global namespace, the 7-argument
// PWCharge.Create the game calls). Billing is not rebuilt: the token keeps the card data, and a charge keeps what it
// was asked for and answers unpaid, unless a test calls PWCharge.SucceedNext() before it.
using System.Collections;
using UnityEngine;

public class PWOneTimeToken
{
	public string publicKey, cardNumber, expMonth, expYear, cvv;

	public void Create(string publicKey, string cardNumber, string expMonth, string expYear, string cvv)
	{
		this.publicKey = publicKey; this.cardNumber = cardNumber; this.expMonth = expMonth; this.expYear = expYear; this.cvv = cvv;
	}
}

public class PWCharge : MonoBehaviour
{
	internal static bool succeedNext;
	public PWOneTimeToken token;
	public string email, currency, amount, fingerprint, description, productId;
	bool successful;
	string errorMessage = "";

	/// A test's own call: the next charge succeeds.
	public static void SucceedNext() { succeedNext = true; }

	public IEnumerator Create(PWOneTimeToken token, string email, string currency, string amount, string fingerprint, string description, string productId)
	{
		this.token = token; this.email = email; this.currency = currency; this.amount = amount;
		this.fingerprint = fingerprint; this.description = description; this.productId = productId;
		yield return null;
		successful = succeedNext;
		succeedNext = false;
		errorMessage = successful ? "" : "Not charged: Paymentwall is not reached from this stand-in";
	}

	public bool IsSuccessful() { return successful; }
	public string GetErrorMessage() { return errorMessage; }
}
