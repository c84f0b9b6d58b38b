using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part of the game: the two scenes and the prefabs, as placeholders holding the children,
/// components, tags and layers the scripts look up. Art is blank. Heights in the towers put floor 1
/// below y -2 (monsters face left), floor 2 between -2 and 1 (face right), floor 3 above 1 (face left).
/// </summary>
public static class GameSetup {
	const int Points = 8; // monster spawn points per floor
	const float DimianW = 26.31f, WaterW = 53.879f; // the spacing GameManager places the ground pieces at

	public static void Register () {
		Application.streamingAssetsPath = AppContext.BaseDirectory + "/StreamingAssets";
		Engine.RegisterScene ("start", BuildStart);
		Engine.RegisterScene ("main", BuildMain);

		// Style 1 (towers at y 1.6 and 0.7, ground top -5.1 on dimian at y -4)
		Engine.RegisterPrefab ("tower", () => Level ("tower", null, 0, 4, -6.7f, 3.3f, -6.6f, -5.75f, false));
		Engine.RegisterPrefab ("tower02", () => Level ("tower02", null, 0, 6, -5.8f, 3.3f, -5.7f, 0, true));
		// Each dimian also reaches back over the two before it: GameManager drops ground 100 behind the camera
		// target, and at the first watertowers the target jumps ahead while the last style-1 tower still plays.
		Engine.RegisterPrefab ("dimian", () => {
			GameObject d = Obj ("dimian", null, 0, 0);
			Ground (d.transform, -DimianW * 2.5f, DimianW / 2, -1.1f, 1);
			return d;
		});
		// Style 2 (roots at y -4, ground top -3.85), each piece WaterW wide from its root
		Engine.RegisterPrefab ("watertower", () => {
			GameObject w = Obj ("watertower", null, 0, 0);
			Ground (w.transform, 0, WaterW, 0.15f, 1);
			Level ("tower01", w.transform, 15, 4, 0.15f, 3, 0.25f, 0, false);
			Level ("tower02", w.transform, 30, 4, 0.15f, 3, 0.25f, -7.5f, false);
			return w;
		});
		Engine.RegisterPrefab ("watertower02", () => {
			GameObject w = Obj ("watertower02", null, 0, 0);
			Ground (w.transform, 0, WaterW, 0.15f, 1);
			Level ("tower02", w.transform, 30, 6, 0.15f, 3, 0.25f, 0, true);
			return w;
		});
		// connect01: steps from the dimian (-5.1) up to the water ground (-3.85) that starts 2 to its right;
		// anyone on the low ground past x 0.5 climbs straight up.
		Engine.RegisterPrefab ("connect01", () => {
			GameObject c = Obj ("connect01", null, 0, 0);
			Ground (c.transform, -DimianW * 2.5f, DimianW / 2, -1.1f, 1);
			Ground (c.transform, -1, 2.5f, 0.15f, 0.1f);
			Door (c.transform, "steps", 6.83f, -1.1f, 12.66f, 0.9f, DoorType.CLIMBE, 0, 0.55f, false);
			return c;
		});
		// connect02: the water ground of the last watertower02 ends 27.66 to its left; down to -5.1 there.
		Engine.RegisterPrefab ("connect02", () => {
			GameObject c = Obj ("connect02", null, 0, 0);
			Ground (c.transform, -28.5f, DimianW / 2, -1.1f, 1);
			Box ("jump", c.transform, -26.7f, -1.1f, 0.6f, 2.1f, true, "Jump");
			return c;
		});
		Engine.RegisterPrefab ("beijing", () => {
			GameObject b = Obj ("beijing", null, 0, 0);
			for (int i = 0; i < 3; i++) {
				GameObject cloud = Obj ("cloud0" + (i + 1), b.transform, -200 + i * 200, -10);
				cloud.AddComponent<SpriteRenderer> ();
				cloud.AddComponent<flowItem> ();
				GameObject mill = Obj ("windmill0" + (i + 1), b.transform, -100 + i * 200, -15);
				mill.AddComponent<SpriteRenderer> ();
				mill.AddComponent<TweenRotation> ();
			}
			return b;
		});
		Engine.RegisterPrefab ("Fx/attfx", () => {
			GameObject fx = Obj ("attfx", null, 0, 0);
			fx.AddComponent<SpriteRenderer> ();
			SpriteAnimation a = fx.AddComponent<SpriteAnimation> ();
			Sprite s = (Resources.Load ("uiTex/attfx") as GameObject).GetComponent<Image> ().sprite;
			a.animSprite = new Sprite[] { s, s, s };
			a.loop = false;
			return fx;
		});
		for (int i = 1; i <= 9; i++) {
			string n = "0" + i;
			if (i <= 6) {
				Engine.RegisterPrefab ("player" + n, () => Unit ("player" + n, 0.6f, 0.9f, null));
			}
			Engine.RegisterPrefab ("hero" + n, () => Unit ("hero" + n, 0.7f, 1.1f, "fx"));
		}
		Engine.RegisterPrefab ("hero010", () => Unit ("hero010", 1, 1.8f, "hp"));
		for (int i = 1; i <= 20; i++) {
			string n = "monster0" + i;
			bool boss = i % 5 == 0;
			Engine.RegisterPrefab (n, () => MonsterUnit (n, boss));
		}
		MainUi.RegisterPrefabs ();
	}

	static void BuildStart () {
		new GameObject ("StartMenu").AddComponent<StartMenu> ();
		GameObject audio = new GameObject ("Audio");
		audio.AddComponent<AudioSource> ();
		audio.AddComponent<DontDestroyOnLoad> ();
		Transform canvas = new GameObject ("Canvas").transform;
		Obj ("Tip", canvas, 0, -200).AddComponent<Text> ().text = "按任意键开始游戏";
		GameObject channel = Obj ("ChannelText", canvas, 0, -300);
		channel.AddComponent<Text> ();
		channel.AddComponent<ChannelText> ();
	}

	static void BuildMain () {
		// The UI first, so its own Awakes have run when GameApplication.Awake sets the focus.
		MainUi.Build ();
		GameObject cam = Obj ("Main Camera", null, 0, 0);
		cam.transform.position = new Vector3 (0, 0, -11);
		cam.AddComponent<GameApplication> ();
		cam.AddComponent<MonoComponent> ();
	}

	static GameObject Obj (string name, Transform parent, float x, float y) {
		GameObject go = new GameObject (name);
		if (parent) {
			go.transform.SetParent (parent);
		}
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	// An object at (x, bottom) with a box w x h standing on that point.
	static GameObject Box (string name, Transform parent, float x, float bottom, float w, float h, bool trigger, string tag) {
		GameObject go = Obj (name, parent, x, bottom);
		BoxCollider2D c = go.AddComponent<BoxCollider2D> ();
		c.size = new Vector2 (w, h);
		c.offset = new Vector2 (0, h / 2);
		c.isTrigger = trigger;
		if (tag != null) {
			go.tag = tag;
		}
		return go;
	}

	// Ground (layer 8) from x0 to x1 whose top is at top.
	static void Ground (Transform parent, float x0, float x1, float top, float thick) {
		Box ("ground", parent, (x0 + x1) / 2, top - thick, x1 - x0, thick, false, null).layer = 8;
	}

	static void Door (Transform parent, string name, float x, float y, float w, float h, DoorType type, float tx, float ty, bool runleft) {
		Door d = Box (name, parent, x, y, w, h, true, "Door").AddComponent<Door> ();
		d.type = type;
		d.runleft = runleft;
		d.targetTrans = Obj ("target", parent, tx, ty).transform;
	}

	/// <summary>
	/// One tower over [-w, w] with floor tops f, f+gap, f+2*gap: enter floor 1 from the left, climb at its
	/// right end to floor 2, walk left, climb at its left end to floor 3, walk right to the teleport door,
	/// which puts the unit on the ground (top exitY-0.1) past the tower. Walls keep knockback on floors 2/3.
	/// "camera" (at camX) is where GameManager points the camera when this is the newest tower.
	/// </summary>
	static GameObject Level (string name, Transform parent, float x, float w, float f, float gap, float exitY, float camX, bool chest) {
		GameObject t = Obj (name, parent, x, 0);
		Transform tt = t.transform;
		t.AddComponent<Tower> ();
		for (int i = 0; i < 3; i++) {
			float top = f + gap * i;
			Ground (tt, -w, w, top, i == 0 ? 1 : 0.2f);
			Transform floor = Obj ("floor" + (i + 1), tt, 0, 0).transform;
			// Spawn points clear of the doors and of a unit just up from a climb.
			float from = -w + (i == 0 ? 1.2f : i == 1 ? 1.8f : 2.1f);
			float to = w - (i == 0 ? 1.6f : i == 1 ? 2.5f : 1.8f);
			// Named so that on floor 3 the lowest number is rightmost: the boss (last after sorting) stands last.
			for (int n = 0; n < Points; n++) {
				Obj ((Points - n) + "", floor, from + (to - from) * n / (Points - 1), top + 0.05f);
			}
		}
		Door (tt, "door1", w - 0.6f, f, 0.4f, 1.5f, DoorType.CLIMBE, w - 0.6f, f + gap + 0.4f, true);
		Door (tt, "door2", -w + 0.6f, f + gap, 0.4f, 1.5f, DoorType.CLIMBE, -w + 0.6f, f + 2 * gap + 0.4f, false);
		Door (tt, "door3", w - 0.6f, f + 2 * gap, 0.4f, 1.5f, DoorType.TELEPORT, w + 1.5f, exitY, false);
		Box ("wall2", tt, w - 0.3f, f + gap, 0.2f, 1.5f, true, "Wall");
		Box ("wall3", tt, -w + 0.3f, f + 2 * gap, 0.2f, 1.5f, true, "Wall");
		Obj ("open", tt, 0, f).SetActive (false);
		Obj ("move03", Obj ("move", tt, 0, 0).transform, 0, f);
		Obj ("camera", tt, camX, 0);
		Obj ("numPos", tt, 0, f + 3 * gap + 0.5f);
		GameObject cover = Box ("cover", tt, 0, f, 2 * w, 3 * gap, true, null);
		cover.AddComponent<SpriteRenderer> ();
		cover.AddComponent<HideTower> ();
		if (chest) {
			Box ("Baoxiang", tt, w - 1, f + 2 * gap, 0.3f, 0.6f, true, "Baoxiang").AddComponent<baoxiang> ();
		}
		return t;
	}

	// A soldier, hero or tree man: collider bottom at the origin, child(0) the Spine body.
	static GameObject Unit (string name, float w, float h, string extra) {
		GameObject p = Box (name, null, 0, 0, w, h, false, "Player");
		// No gravity while standing, as Player leaves a unit after landing; units spawn right on the ground.
		p.AddComponent<Rigidbody2D> ().gravityScale = 0;
		p.AddComponent<Player> ();
		GameObject body = Obj ("body", p.transform, 0, 0);
		body.AddComponent<SkeletonAnimation> ();
		body.AddComponent<MeshRenderer> ();
		if (extra != null) {
			Obj (extra, p.transform, 0, h + 0.3f);
		}
		return p;
	}

	static GameObject MonsterUnit (string name, bool boss) {
		float h = boss ? 1.6f : 1;
		GameObject m = Box (name, null, 0, 0, boss ? 1.2f : 0.8f, h, true, "Monster");
		m.AddComponent<Rigidbody2D> ();
		m.AddComponent<Monster> ();
		Obj ("pic", m.transform, 0, h / 2).AddComponent<SpriteRenderer> ();
		Obj ("hp", m.transform, 0, h + 0.3f);
		Obj ("coin", m.transform, 0, h);
		return m;
	}
}
