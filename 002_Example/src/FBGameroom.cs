/*
 * Logs in to Facebook and passes the user to other components on the same GameObject. Init leads
 * to a login request, and its callback starts a coroutine that waits 1.5 seconds before checking
 * FB.IsLoggedIn. On success it sends setFacebookID and then DoFacebookLoginStandalone with the
 * token. Otherwise it retries after 3 seconds and repeats until a login succeeds.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;

public class FBGameroom : MonoBehaviour {
    public FBGameroom() {}
	public void loginFacebookAPI() {
        FB.Init(onInitComplete);
    }

    /// <summary>
    /// The product URL is built from the coin count, so 500 gives a page named 500coins.html,
    /// bought in quantity 1.
    /// </summary>
    private void purchaseFacebook(int coins) {
        FB.Canvas.Pay("https://api.game-studio.example/og/" + coins + "coins.html",
            "purchaseitem", 1, null, null, null, null, null, null);
    }

    private void onInitComplete() {
        FB.LogInWithReadPermissions(null, onLoginComplete);
    }

    private void onLoginComplete(ILoginResult result) {
        StartCoroutine(m_onLoginComplete(result));
    }

    private IEnumerator m_onLoginComplete(ILoginResult result) {
        yield return new WaitForSeconds(1.5f);
        if (FB.IsLoggedIn) {
            var token = AccessToken.CurrentAccessToken;
            Debug.Log("Logged in: FB-" + token.UserId);
            SendMessage("setFacebookID", string.Empty + token.UserId);
            SendMessage("DoFacebookLoginStandalone", token.TokenString);
        } else {
            Debug.Log("User cancelled login");
            StartCoroutine(retryLogin());
        }
    }

    private IEnumerator retryLogin() {
        yield return new WaitForSeconds(3);
        FB.LogInWithReadPermissions(null, onLoginComplete);
    }
}
