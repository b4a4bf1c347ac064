/*
 * Checks a set of engine-side behaviours inside a freshly reset World: localized text lookups, F5
 * scene cycling and Escape to quit, the on-screen log, reparenting of children when an object
 * destroys itself, grid cell scaling, button click parameters, additive gun animation layers and
 * belt feed animation. Localization builds an English internal language and a German current
 * language that the two localization tests query.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class EngineJobsTests
{
	static Language Lang(string name, params string[] texts)
	{
		// Builds a Language with a single "General" group that holds the texts in the given order,
		// so index 0 is the first text.
		return World.Create<Language>(name, l => l.groups = new[] { new ScreenText { name = "General", text = texts.Select(t => new TextItem { value = t }).ToArray() } });
	}

	static void Localization()
	{
		World.Reset();
		Language en = Lang("English", "Hello", "Yes."), de = Lang("German", "Hallo", "Ja.");
		// Only German "Ja." gets a width; the other texts keep the default.
		de.groups[0].text[1].width = 40;
		de.images = new[] { new ImageItem { name = "flag", image = new Texture2D(1, 1) { name = "de-flag" } } };
		World.Create<LocalizationController>("Localization", c => { c.internalLanguage = en; c.language = de; c.languages = new[] { en, de }; });
	}

	[Fact]
	public void LocalizedTextAnswersFromTheCurrentLanguage()
	{
		Localization();
		// The internal text is matched ignoring case and punctuation: "Hello!" finds "Hello", and
		// "yes" finds "Yes.".
		Assert.Equal("Hallo", Language.getText("Hello!"));
		Assert.Equal("Ja.", Language.getText("General", "yes"));
		Assert.Equal("Ja.", Language.getText("General", 1));
		// "Ja." reports its set width of 40, while "Hallo", with no width set, reports 1.
		Assert.Equal((40, 1), (Language.getTextWidth("General", 1), Language.getTextWidth("General", 0)));
		Assert.Equal("de-flag", Language.getImage("flag").name);
		// A text with no entry comes back unchanged.
		Assert.Equal("Bye", Language.getText("Bye"));

		LocalizationController.setLanguage("English");
		Assert.Equal("Yes.", Language.getText("YES"));
		// English has no images, so after the switch "flag" gives null.
		Assert.Null(Language.getImage("flag"));
	}

	[Fact]
	public void TestModeMarksTranslatedAndUnknownTexts()
	{
		Localization();
		LocalizationController.theInstance.testMode = true;
		// In test mode a translated text gets a trailing "*", and an unknown one is also prefixed
		// with "?".
		Assert.Equal("Hallo*", Language.getText("Hello"));
		Assert.Equal("?Bye*", Language.getText("General", "Bye"));
	}

	[Fact]
	public void EscapeQuitsAndF5SwitchesScenes()
	{
		World.Reset();
		// Every scene creates its own SceneSwitcher when it loads, so the F5 handling survives
		// each load.
		foreach (string scene in new[] { "Menu", "Game", "Extra" }) World.RegisterScene(scene, () => World.Create<SceneSwitcher>("Switcher"));
		World.LoadScene("Menu");
		var seen = new List<string>();
		for (int i = 0; i < 2; i++) { World.Press(KeyCode.F5); World.RunFrames(1); seen.Add(World.LoadedScene); }
		World.LoadScene("Extra");
		World.Press(KeyCode.F5); World.RunFrames(1); seen.Add(World.LoadedScene);
		// F5 goes Menu to Game and back to Menu, and from Extra it goes to Menu.
		Assert.Equal(new[] { "Game", "Menu", "Menu" }, seen);

		World.Create<QuitScript>("Quit");
		World.RunFrames(1);
		Assert.False(World.QuitCalled);
		World.Press(KeyCode.Escape); World.RunFrames(1);
		Assert.True(World.QuitCalled);
	}

	[Fact]
	public void LoggerDrawsTheFiveNewestMessagesAtTheBottom()
	{
		World.Reset();
		World.Create<Logger>("Logger");
		var lines = new List<string>();
		// Each message is logged on its own frame, so every line carries a different time as "time
		// - mN".
		for (int i = 1; i <= 6; i++) { World.RunFrames(1); Debug.Log("m" + i); lines.Add(Time.time + " - m" + i); }
		World.RunFrames(1);
		// Only the five newest lines are drawn, as 1280 by 22 labels stacked from y 580 in steps
		// of 22: m2 at 580 up to m6 at 668.
		Assert.Equal(lines.Skip(1).Select((t, i) => "Label (0," + (580 + 22 * i) + ",1280,22) " + t), World.Screen);
	}

	[Fact]
	public void DetachChildrenAndDestroyHandsChildrenToTheParentOrRoot()
	{
		World.Reset();
		Transform parent = new GameObject("Parent").transform;
		var inner = World.Create<DetachChildrenAndDestroy>("Inner", null, parent);
		var top = World.Create<DetachChildrenAndDestroy>("Top");
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		a.SetParent(inner.transform); b.SetParent(top.transform);
		World.RunFrames(1);
		// Both objects are gone after one frame.
		Assert.False(inner.gameObject || top.gameObject);
		// A moves to Inner's parent, and Parent then has one child because Inner itself is gone.
		// B, whose holder had no parent, becomes a root object and stays alive.
		Assert.Equal((parent, 1), (a.parent, parent.childCount));
		Assert.True(b.gameObject && b.parent == null);
	}

	[Fact]
	public void GridLayoutScalerSpansTwoColumnsAtTheAspect()
	{
		World.Reset();
		var s = World.Create<GridLayoutScaler>("Grid", g => { g.gameObject.AddComponent<RectTransform>(); g.gameObject.AddComponent<UnityEngine.UI.GridLayoutGroup>(); });
		((RectTransform)s.transform).sizeDelta = new Vector2(400f, 50f);
		// A 400 by 50 rect gives two 200-wide cells, each 30 high.
		Assert.True(s.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize == new Vector2(200f, 30f));
	}

	[Fact]
	public void UIButtonEventPassesThePickedValue()
	{
		World.Reset();
		var e = World.Create<UIButtonEvent>("Buy", b => b.gameObject.AddComponent<UnityEngine.UI.Button>());
		var button = e.GetComponent<UnityEngine.UI.Button>();
		button.onClick.AddListener(e.OnClick);
		object got = null;
		e.intListener = v => got = v; e.stringListener = v => got = v; e.gameObjectListener = v => got = v;
		e.paramType = ButtonParamType.Int; e.intValue = 7;
		button.onClick.Invoke();
		// The listener matching paramType fires: with Int it gets intValue, with GameObject it
		// gets the button's own object.
		Assert.Equal(7, got);
		e.paramType = ButtonParamType.GameObject;
		button.onClick.Invoke();
		Assert.Same(e.gameObject, got);
	}

	static AnimationClip Clip(string name, WrapMode mode = WrapMode.Default) { return new AnimationClip { name = name, wrapMode = mode }; }

	[Fact]
	public void GunPosesAreFrozenAdditiveLayersOverTheBaseClip()
	{
		World.Reset();
		Transform spine = new GameObject("Spine").transform;
		var gun = World.Create<AdditiveGunAnimation>("Soldier", g =>
		{
			g.gameObject.AddComponent<Animation>();
			g.spine = spine; g.baseAnimation = Clip("Run", WrapMode.Loop); g.gunLookUp = Clip("LookUp"); g.crouchPose = Clip("Crouch"); g.gunPose = Clip("Gun");
			g.lookUp = 0.25f; g.crouchWeight = 0.5f; g.gunWeight = 0.75f;
		});
		World.RunSeconds(1.5f);
		Animation anim = gun.GetComponent<Animation>();
		// Run loops, so after 1.5 s it is still playing past its first second.
		Assert.True(anim.IsPlaying("Run") && anim["Run"].time > 1f);
		// Each pose sits on its own additive layer, enabled, frozen at a normalized time equal to
		// its weight: LookUp at 0.25, Crouch at 0.5 and Gun at 0.75.
		foreach (var (name, layer, time) in new[] { ("LookUp", 2, 0.25f), ("Crouch", 3, 0.5f), ("Gun", 4, 0.75f) })
			Assert.Equal((layer, AnimationBlendMode.Additive, true, time), (anim[name].layer, anim[name].blendMode, anim[name].enabled, anim[name].normalizedTime));
		float baseTime = anim["Run"].normalizedTime;
		World.RunFrames(1);
		AnimationState upper = anim["upperbody"];
		// After one more frame an "upperbody" state on layer 1 follows Run's normalized time and
		// mixes only the spine.
		Assert.Equal((1, baseTime, spine), (upper.layer, upper.normalizedTime, upper.mixingTransforms.Single()));
	}

	[Fact]
	public void BeltFeedPlaysEachShotAndBeltVisibilityHolds()
	{
		World.Reset();
		Animation anim = new GameObject("MG").AddComponent<Animation>();
		GameObject belt = new GameObject("Belt");
		Renderer beltRenderer = belt.AddComponent<MeshRenderer>();
		beltRenderer.enabled = false;
		var feed = World.Create<BulletAnimation_BulletFeed>("Feed", f => { f.feedAnimation = anim; f.feedAnimationClip = Clip("feed"); f.ammoBelt = belt; f.speed = 2f; }, anim.transform);
		// Setting up the feed adds a "BulletFeed" state on layer 2 of the given Animation.
		Assert.Equal(2, anim["BulletFeed"].layer);
		for (int shot = 0; shot < 2; shot++)
		{
			feed.playFireAnimation();
			Assert.True(anim.IsPlaying("BulletFeed"));
			// Played at speed 2, each shot's feed animation has finished within 0.6 s.
			World.RunSeconds(0.6f);
			Assert.False(anim.IsPlaying("BulletFeed"));
		}

		feed.playAmmoOutAnimation();
		// Disabling and re-enabling the feed keeps the belt hidden after ammo runs out; only
		// loadRound shows the belt and its renderer again.
		feed.enabled = false; feed.enabled = true;
		Assert.False(belt.activeSelf);
		feed.loadRound();
		Assert.True(belt.activeSelf && beltRenderer.enabled);

		// With no belt: the error is logged and nothing is set up or played.
		Animation other = new GameObject("Rifle").AddComponent<Animation>();
		var none = World.Create<BulletAnimation_BulletFeed>("Feed", f => { f.feedAnimation = other; f.feedAnimationClip = Clip("feed"); }, other.transform);
		none.playFireAnimation(); none.loadRound();
		Assert.Contains("Error: The variable ammoBelt of BulletAnimation_BulletFeed has not been assigned (Rifle).", World.Log);
		// Without a belt, the error names the object and no clip is added to its Animation.
		Assert.Equal(0, other.GetClipCount());
	}
}
