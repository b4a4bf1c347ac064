/*
 * Validates card details from a hashtable, then tokenizes the card and charges it through
 * Paymentwall, reporting the outcome to the same GameObject. Input fields are checked one at a
 * time, and the first failure sends setCreditCardStatus with a status code and stops the
 * coroutine. If every check passes, a one-time token is created and a PWCharge component runs its
 * own coroutine, which this one waits on. The charge result is then sent through the same message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CreditCardPayment : MonoBehaviour
{
    public CreditCardPayment() {}

	public IEnumerator BuyWithCreditCard(Hashtable data) {
        if (FeatureManager.appID == 0) /* Android and iPod */ {
            Paymentwall.PWBase.SetAppKey(@"YOUR_APP_KEY");
            Paymentwall.PWBase.SetSecretKey(@"YOUR_SECRET_KEY");
        } else {
            Paymentwall.PWBase.SetAppKey(@"YOUR_APP_KEY");
            Paymentwall.PWBase.SetSecretKey(@"YOUR_SECRET_KEY");
        }
        Paymentwall.PWBase.SetApiMode(Paymentwall.API_MODE.LIVE);

        Hashtable myData=new Hashtable();

        // The expiration string must contain exactly one slash, giving month then year; any other
        // shape sends status 4 before any other check runs.
        string[] dateExp=((string)data[@"creditCardExpiration"]).Split('/');
        string month=string.Empty;
        string year=string.Empty;
        if (2==dateExp.Length) {
            month=dateExp[0];
            year=dateExp[1];
        } else {
            myData[@"status"]=4;
            SendMessage(@"setCreditCardStatus", myData);
            yield break;
        }
        // Check order fixes which code is reported when several fields are bad: CVV 5, expiry 4,
        // card number 6, email 7.
        if (!Paymentwall.PWUltils.IsCVVNumberValid((string)data[@"creditCardSecurity"])) {
            myData[@"status"]=5;
            SendMessage(@"setCreditCardStatus", myData);
            yield break;
        }
        if (!Paymentwall.PWUltils.IsExpireDateValid((string)data[@"creditCardExpiration"])) {
            myData[@"status"]=4;
            SendMessage(@"setCreditCardStatus", myData);
            yield break;
        }       
        if (!Paymentwall.PWUltils.IsCreditCardNumberValid((string)data[@"creditCardNumber"])) {
            myData[@"status"]=6;
            SendMessage(@"setCreditCardStatus", myData);
            yield break;
        }
        if (!Paymentwall.PWUltils.IsEmailValid((string)data[@"creditCardEmail"])) {
            myData[@"status"]=7;
            SendMessage(@"setCreditCardStatus", myData);
            yield break;
        }       
        PWOneTimeToken token=new PWOneTimeToken();
        token.Create(Paymentwall.PWBase.GetAppKey(), (string)data[@"creditCardNumber"], month, year, (string)data[@"creditCardSecurity"]);
        PWCharge charger = gameObject.AddComponent<PWCharge>();
        // The caller must supply price as a boxed float and coins as a boxed int, or the casts
        // throw; coins 100 gives the description "100 Coins" and the id "coins100".
        yield return StartCoroutine(charger.Create(token, (string)data[@"creditCardEmail"],
            @"USD", (float)data[@"price"] + string.Empty,
            data["fingerprint"] + string.Empty, ((int)data["coins"]) + " Coins", "coins" + ((int)data["coins"])));
        
        // The error message is attached whether or not the charge succeeded.
        myData[@"message"]=charger.GetErrorMessage();
        // Status 2 reports success and status 3 reports a failed charge.
        if (charger.IsSuccessful()) {
            myData[@"status"]=2;
            SendMessage(@"setCreditCardStatus", myData);
        } else {
            myData[@"status"]=3;
            SendMessage(@"setCreditCardStatus", myData);
        }
	}
}
