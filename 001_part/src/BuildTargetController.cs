/*
 * Holds one build's server, store, asset, language and login settings and pushes them into the
 * scene's controllers. Awake keeps the first instance alive across scene loads and destroys any
 * later copies. The static init hands that surviving instance to setTarget, which finds the client
 * controllers by type and copies the settings into them. This works only once the scene holds the
 * multi-server controller.
 */
using UnityEngine;

public class BuildTargetController : MonoBehaviour {
	
	public static BuildTargetController theInstance;
	
	public bool localGameClient;           // true on Stand Alone builds.
	public string loaderName = "Loader.unity";
	public string clientSceneName = "GameClient";
	
	public string buildFile;
	
	// used on Mac platforms only.
	public bool useMacAppStoreValidation;
	
	//New ServerList Parts
	public LoginMode platform;
	public int region;
	public int priceID = -1;
	public string trackingCode;
	public bool useServerList;
	public string accountServerName;
	public string interfaceServerName;
	public int interfaceServerPort = 80;
	public int interfaceServerSecurePort = 443;
	public string[] downloadPaths;
	
	//New Localization Parts
	public string language;
	
	//Other Parts
	public Font font;
	public bool useEPIN;
	public bool useLocalFile;
	public string playerAssetFileName;
	public string operableAssetFileName;
	public string weaponAssetFileName;

	// Code Signing Settings
	public bool codeSigning = true;
	public bool signDirectory;
	
	public Transform features;  // used to speed up game mode loading for previews.

	//Set Target Platform from GUI during Play
	public static void init () {
		// Nothing happens until Awake has stored an instance; the target passed in is that same
		// instance.
		if (theInstance) {
			theInstance.setTarget(theInstance);
		}
	}
	
	public virtual void Awake(){
		if (theInstance) {
			// A later instance removes its whole GameObject, so only the first set of settings
			// persists.
			Destroy(this.gameObject);
		} else {
			theInstance = this;
			DontDestroyOnLoad(this.gameObject);
			PlayerPrefs2.useCustom = useMacAppStoreValidation;
		}
	}

	//Actually set the target device
	void setTarget (BuildTargetController target){
		MSConnectionClientSide multiServerController      = (MSConnectionClientSide) FindObjectOfType(typeof(MSConnectionClientSide));
		LobbyController        lobbyController            = (LobbyController)        FindObjectOfType(typeof(LobbyController));
		LocalizationController localizationController      = (LocalizationController) FindObjectOfType(typeof(LocalizationController));
		DynamicAssetController dynamicAssetController      = (DynamicAssetController) FindObjectOfType(typeof(DynamicAssetController));
		StoreManager storeController                       = (StoreManager)           FindObjectOfType(typeof(StoreManager));
        GameControllerScript gameController = (GameControllerScript)FindObjectOfType(typeof(GameControllerScript));

		//Not Valid in Online Client
		if (!multiServerController)
		{
			// The other controllers found above are used without checks, so the GameClient scene
			// must also contain them.
			LogMgr.LogWarning("Please change to the GameClient scene!");
			return;
		}

		// Added Code Signing.
		CodeSigner.active = codeSigning;
		CodeSigner.hashAppDirectory = signDirectory;
		
		//Copy Settings
		multiServerController.regionIdx							   = target.region;
		multiServerController.trackingCode						   = trackingCode;
		
		multiServerController.accountServerName 				   = target.accountServerName;
		multiServerController.interfaceServerName   			   = target.interfaceServerName;
		multiServerController.interfaceServerPort   			   = target.interfaceServerPort;
		multiServerController.interfaceServerSecurePort   		   = target.interfaceServerSecurePort;
		
		// The master server address is cleared and forced login is switched off on every call,
		// whatever their previous values.
		multiServerController.masterServerIP 		= string.Empty;
		multiServerController.forceLoginIP			= false;
		multiServerController.useServerList 						= useServerList;
		
		storeController.useEPIN = target.useEPIN;

		dynamicAssetController.useLocalAssets = target.useLocalFile;

		// Random.Range with ints excludes its upper bound, so with three download paths the index
		// is 0, 1 or 2, and the array needs at least one entry. The pick is also published through
		// the static s_baseURL, and the full list is kept as mirrors.
		dynamicAssetController.baseURL = theInstance.downloadPaths[ Random.Range(0, theInstance.downloadPaths.Length)];
		DynamicAssetController.s_baseURL                            = dynamicAssetController.baseURL;
		dynamicAssetController.mirrors 							   = target.downloadPaths;
		
		localizationController.setMyLanguage(target.language);
		lobbyController.defaultLoginMode = target.platform;
		// The platform becomes both the lobby's default login mode and its static current login
		// mode.
		LobbyController.loginMode = lobbyController.defaultLoginMode;
		
		gameController.defaultFont = target.font;
		gameController.features    = target.features;  // used to speed up game mode loading for previews.
		
		// Mac config
		useMacAppStoreValidation                                   = target.useMacAppStoreValidation;
	}
}
