using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using GarvaRen;

namespace GarvaRenStart
{
    /// <summary>
    /// The scenes as the editor would have saved them: the real game classes on plain objects, the
    /// fields the scenes set, blank placeholders for the art. Host.SceneBuilder is Build.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The characters of the chapter built last.</summary>
        public static HuskControl Husk;
        public static SpoonerControl Spooner;
        public static TentControl Tent;

        /// <summary>Sets the scene table and builder and loads scene 0 (Host.Reset is the caller's).</summary>
        public static void Boot()
        {
            Host.BuildScenes = ControlCenter.GetBuildScenes();
            Host.SceneBuilder = Build;
            SceneManager.LoadScene(0);
        }

        public static void Build(string sceneName)
        {
            int index = Array.IndexOf(Host.BuildScenes, sceneName);
            if (index == 0) {
                Root();
            } else if (index == 1) {
                Loading();
            } else if (index >= 2 && index <= 10) {
                Chapter(index - 2);
            } else if (sceneName == "Secret") {
                Chapter(9);
            } else if (sceneName.StartsWith("Comic")) {
                Comic(int.Parse(sceneName.Substring(5)));
            }
        }

        /// <summary>A new object at pos (local to parent) with T and the other components; returns its T.</summary>
        static T Make<T>(string name, Transform parent, Vector3 pos, params Type[] components) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            T first = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (Type t in components) go.AddComponent(t);
            return first;
        }

        /// <summary>A placeholder clip named after the field it fills.</summary>
        static AudioClip Clip(string field) { return new AudioClip { name = field, length = 0.5f }; }

        /// <summary>n placeholder clips named after their field and numbered.</summary>
        static AudioClip[] Clips(string field, int n)
        {
            AudioClip[] clips = new AudioClip[n];
            for (int i = 0; i < n; i++) clips[i] = Clip(field + i);
            return clips;
        }

        /// <summary>
        /// A stinger for each combo, numbered by its SpecialType (23 the kick, 61 the throw), its clip named after
        /// the field and the combo.
        /// </summary>
        static AudioCombo[] Combos(string field)
        {
            return new[] { new AudioCombo { comboNr = 23, comboClip = Clip(field + "Kick") }, new AudioCombo { comboNr = 61, comboClip = Clip(field + "Throw") } };
        }

        /// <summary>A child AudioSource holding a clip named after the field it fills.</summary>
        static AudioSource Source(string field, Transform parent)
        {
            AudioSource source = Make<AudioSource>(field, parent, Vector3.zero);
            source.clip = Clip(field);
            return source;
        }

        #region Scene 0: the persistent root and the intro

        static void Root()
        {
            ControlCenter center = Make<ControlCenter>("ControlCenter", null, Vector3.zero, typeof(AudioListener), typeof(InputControl), typeof(AudioMasterControl));
            Transform root = center.transform;
            root.GetComponent<AudioMasterControl>().mixer = new UnityEngine.Audio.AudioMixer();
            Collectables collectables = Make<Collectables>("Collectables", root, Vector3.zero);
            SteamControl steam = Make<SteamControl>("Steam", root, Vector3.zero, typeof(SteamCloudControl), typeof(SteamManager));
            steam.cloud = steam.GetComponent<SteamCloudControl>();
            steam.CollectablesCTRL = collectables;
            center.MenuCTRL = Menu(root);
            Make<ScreenshotControl>("Screenshots", root, Vector3.zero);

            Intro();
        }

        static GameMenuControl Menu(Transform root)
        {
            GameMenuControl menu = Make<GameMenuControl>("GameMenu", root, Vector3.zero, typeof(AudioSource));
            menu.audioButton = menu.GetComponent<AudioSource>();
            menu.SelectClip = Clip("SelectClip"); menu.HoverClip = Clip("HoverClip"); menu.ReturnClip = Clip("ReturnClip");
            menu.ForwardClip = Clip("ForwardClip"); menu.BackwardClip = Clip("BackwardClip");
            menu.UnlockedClip = Clip("UnlockedClip"); menu.LockedClip = Clip("LockedClip");
            menu.Cam = Make<Camera>("MenuCamera", menu.transform, new Vector3(0, 0, -10));
            menu.Cam.enabled = false;
            menu.Canvas = Make<RectTransform>("Canvas", menu.transform, Vector3.zero).gameObject;
            Transform canvas = menu.Canvas.transform;

            SubMenuMainControl main = SubMenu<SubMenuMainControl>("Main", canvas, menu, "continue", "restart", "load", "settings", "exit");
            main.txtHint = Make<Text>("Hint", main.transform, Vector3.zero);

            SubMenuLoadControl load = SubMenu<SubMenuLoadControl>("Load", canvas, menu);
            load.title = Make<Text>("Title", load.transform, Vector3.zero);
            load.anim = load.gameObject.AddComponent<Animation>();
            load.buttons = new ButtonBase[9];
            for (int i = 0; i < 9; i++) {
                ButtonSpriteControl chapter = Button<ButtonSpriteControl>(load.transform, "Chapter" + (i + 1), "");
                chapter.imgButton = chapter.images[0];
                load.buttons[i] = chapter;
                load.anim["LoadChapter" + (i + 1)].length = 0.5f;
            }

            SubMenuSettingsControl settings = SubMenu<SubMenuSettingsControl>("Settings", canvas, menu, "audio", "game", "controls", "credits");
            Make<Text>("CreditsInfo", settings.buttons[3].transform, Vector3.zero).gameObject.SetActive(false);

            SubMenuAudioControl audio = SubMenu<SubMenuAudioControl>("Audio", settings.transform, menu, "master", "music", "sfx");
            audio.Sliders = new Slider[3];
            for (int i = 0; i < 3; i++) audio.Sliders[i] = audio.buttons[i].gameObject.AddComponent<Slider>();

            SubMenuCreditsControl credits = SubMenu<SubMenuCreditsControl>("Credits", settings.transform, menu);
            credits.arrText = new[] { Make<Text>("Text", credits.transform, Vector3.zero) };
            credits.arrConceptArt = new[] { new Sprite { name = "ConceptArt" } };
            credits.imgConcept = Make<Image>("Concept", credits.transform, Vector3.zero, typeof(RectTransform));
            credits.rectTransConcept = credits.imgConcept.GetComponent<RectTransform>();
            credits.Logos = new[] { Make<Image>("Logo", credits.transform, Vector3.zero) };

            SubMenuGameControl game = SubMenu<SubMenuGameControl>("Game", settings.transform, menu, "ui", "vsync", "window", "resolution");
            game.GameTexts = new Text[4];
            for (int i = 0; i < 4; i++) game.GameTexts[i] = Make<Text>("Value", game.buttons[i].transform, Vector3.zero);

            SubMenuControllerControl controls = SubMenu<SubMenuControllerControl>("Controls", settings.transform, menu, "keyboard", "controller");
            Make<Image>("ControllerLayout", controls.buttons[1].transform, Vector3.zero).gameObject.SetActive(false);

            SubMenuKeyboardrControl keyboard = SubMenu<SubMenuKeyboardrControl>("Keyboard", controls.transform, menu,
                "key", "key", "key", "key", "key", "key", "key", "key", "key", "reset");
            keyboard.keys = new Text[9];
            for (int i = 0; i < 9; i++) keyboard.keys[i] = Make<Text>("Key", keyboard.buttons[i].transform, Vector3.zero);

            menu.arrSubMenus = new SubMenuControl[] { main, load, settings, audio, credits, game, controls, keyboard };
            menu.Canvas.SetActive(false);
            return menu;
        }

        /// <summary>A hidden sub-menu with a button per action, in order.</summary>
        static T SubMenu<T>(string name, Transform parent, GameMenuControl menu, params string[] actions) where T : SubMenuControl
        {
            T sub = Make<T>(name, parent, Vector3.zero);
            sub.gameObject.SetActive(false);
            sub.menuCTRL = menu;
            sub.buttons = new ButtonBase[actions.Length];
            for (int i = 0; i < actions.Length; i++) sub.buttons[i] = Button<ButtonBase>(sub.transform, actions[i], actions[i]);
            return sub;
        }

        static T Button<T>(Transform parent, string name, string action) where T : ButtonBase
        {
            T button = Make<T>(name, parent, Vector3.zero, typeof(Text), typeof(Image), typeof(Outline));
            button.sAction = action;
            button.txtButton = button.GetComponent<Text>();
            button.txtButton.text = name;
            button.images = new[] { button.GetComponent<Image>() };
            button.outline = button.GetComponent<Outline>();
            return button;
        }

        static void Intro()
        {
            IntroControl intro = Make<IntroControl>("Intro", null, Vector3.zero, typeof(Camera), typeof(OpeningVideo), typeof(CC_Kuwahara), typeof(CC_Wiggle), typeof(CC_AnalogTV));
            intro.imgQUAVOTROIntro = Make<Image>("Logo", intro.transform, Vector3.zero);
            intro.txtQUAVOTRO = Make<Text>("LogoText", intro.transform, Vector3.zero);
            intro.objNowWayOut = Make<Transform>("PressToContinue", intro.transform, Vector3.zero).gameObject;
            intro.introText = intro.objNowWayOut.AddComponent<Text>();
            intro.objNowWayOut.AddComponent<FadeInText>().txt = intro.introText;
            intro.objNowWayOut.SetActive(false);
            OpeningVideo video = intro.GetComponent<OpeningVideo>();
            video.kuwaFX = intro.GetComponent<CC_Kuwahara>();
            video.wiggleFX = intro.GetComponent<CC_Wiggle>();
            video.distFX = intro.GetComponent<CC_AnalogTV>();
        }

        #endregion

        #region Loading and comic scenes

        static void Loading()
        {
            LoadingScreen loading = Make<LoadingScreen>("LoadingScreen", null, Vector3.zero);
            loading.LoadingComic = ComicCamera("LoadingComic", null);
        }

        /// <summary>
        /// A comic panel: its camera and one renderer whose image is
        /// StreamingAssets/Comic3D/Scene_nnn/Comic_nnn/Panel.gaac.
        /// </summary>
        static CameraComicControl ComicCamera(string name, Transform parent)
        {
            CameraComicControl comic = Make<CameraComicControl>(name, parent, Vector3.zero);
            comic.Cameras = new Transform[] { Make<Camera>("Camera", comic.transform, new Vector3(0, 0, -10)).transform };
            comic.Textures = new[] { Make<MeshRenderer>("Panel", comic.transform, Vector3.zero) };
            return comic;
        }

        static void Comic(int number)
        {
            ComicTransitionControl comic = Make<ComicTransitionControl>("MainCamera", null, Vector3.zero, typeof(Camera));
            comic.ComicScene = number;
            comic.Comics = new[] { ComicCamera("Comic1", null), ComicCamera("Comic2", null) };
            comic.MatTransition = new Material();
            comic.arrComicMask = new Texture2D[4];
            for (int i = 0; i < 4; i++) comic.arrComicMask[i] = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            comic.RenderComic001 = new RenderTexture(1, 1, 0);
            comic.RenderComic002 = new RenderTexture(1, 1, 0);
            comic.ForwardSound = Source("ForwardSound", comic.transform);
            comic.BackwardSound = Source("BackwardSound", comic.transform);
            comic.InfoController = Make<Text>("Info", comic.transform, Vector3.zero).gameObject;
            comic.InfoController.SetActive(false);
            Make<LoadSceneInControl>("LoadSceneIn", null, Vector3.zero);
        }

        #endregion

        #region Chapters

        const int Ground = 11, Characters = 8, ActionTriggers = 12, Objects = 16;

        /// <summary>
        /// Chapter n (0-based; 9 is the secret level, first level 90) along x, as the README's layout
        /// lists it: the start at 0, the objects from 4 on, a checkpoint at 60, the level end at 170,
        /// the pool at 176 and the cliff at 218; the nuclear and dead triggers behind the start.
        /// </summary>
        static void Chapter(int chapter)
        {
            int first = chapter < 9 ? ControlCenter.GetLevelByChapter(chapter) : 90;
            GameControl game = Make<GameControl>("GameControl", null, Vector3.zero);
            game.SettingMode = chapter < 4 ? GameControl.Mode.Jungle : GameControl.Mode.City;

            GameCamControl cam = Make<GameCamControl>("GameCamera", null, new Vector3(0, 1, -10),
                typeof(Camera), typeof(CC_Kuwahara), typeof(CC_Wiggle), typeof(CC_AnalogTV), typeof(CameraShake));
            cam.transSELF = cam.transform;
            cam.cam = cam.GetComponent<Camera>();
            cam.kuwaFX = cam.GetComponent<CC_Kuwahara>();
            cam.wiggleFX = cam.GetComponent<CC_Wiggle>();
            cam.distFX = cam.GetComponent<CC_AnalogTV>();
            cam.rectLimit = new Rect(-40, -20, 260, 60);
            cam.transListener = cam.transform;
            cam.GrassMaterial = new Material();
            CameraShake camShake = Shake(cam.gameObject);
            game.camCTRL = cam;

            game.guiCTRL = Gui();
            game.deadCTRL = Slogan();

            Floor("Ground", -20, 33, 0, 3);
            Floor("CratePit", 33, 35.2f, -2, 1);
            Floor("Ground", 35.2f, 115, 0, 3);
            Floor("BridgePit", 115, 125, -2, 1);
            Floor("Ground", 125, 176, 0, 3);
            Floor("Pool", 176, 179, -2, 1);
            Floor("Ground", 179, 218, 0, 0.5f);

            Husk = Character<HuskControl>("Husk", CharacterControl.NameChar.Husk, 0);
            Spooner = Character<SpoonerControl>("Spooner", CharacterControl.NameChar.Spooner, 1);
            Tent = Character<TentControl>("Tent", CharacterControl.NameChar.Tent, 2);
            // The combos' stingers, where the kick's and the throw's clip events reach them.
            AudioComboControl combos = Spooner.gameObject.AddComponent<AudioComboControl>();
            combos.AudioCombo = Make<AudioSource>("AudioCombo", Spooner.transform, Vector3.zero);
            combos.CombosJungle = Combos("CombosJungle");
            combos.CombosUrban = Combos("CombosUrban");
            game.arrayCharacters = new CharacterControl[] { Husk, Spooner, Tent };
            cam.transCHAR = Husk.transSELF;

            // The last chapter's and the secret level's ends keep the chapter's own last checkpoint.
            CheckPointControl end = CheckPoint("LevelEnd", 170, chapter < 8 ? ControlCenter.GetLevelByChapter(chapter + 1) : first + 1, camShake);
            end.bCheckPoint = false;
            end.bEndOfDemo = chapter == 8;
            end.bEndOfSecretLevel = chapter == 9;
            game.checkpoints = new[] { CheckPoint("CheckPoint", 60, first + 1, camShake), end };

            if (chapter < 9) {
                HiddenObjectControl hidden = Make<HiddenObjectControl>("HiddenObject", null, new Vector3(20, 1, 0), typeof(SphereCollider));
                hidden.GetComponent<SphereCollider>().isTrigger = true;
                hidden.Diamond = Make<MeshRenderer>("Diamond", hidden.transform, Vector3.zero).gameObject;
                hidden.audioDiamond = Source("audioDiamond", hidden.transform);
                hidden.HiddenItemNR = chapter;
            }

            Box<NuclearTrigger>("NuclearTrigger", null, new Vector3(-5, 1, 0), new Vector3(1, 4, 4), 0, true);
            Box<DeadTrigger>("DeadTrigger", null, new Vector3(-10, 1, 0), new Vector3(1, 4, 4), 0, true).gameObject.tag = "Dead";

            Stations(camShake, game.SettingMode == GameControl.Mode.City);
            Climbs();
            Surroundings();
        }

        /// <summary>
        /// Solid ground from x to x2 with its top at top, thick units thick and depth deep (Spooner drops through the
        /// bridge at z -3).
        /// </summary>
        static Transform Floor(string name, float x, float x2, float top, float thick, float depth = 8)
        {
            return Box<Transform>(name, null, new Vector3((x + x2) / 2, top - thick / 2, 0), new Vector3(x2 - x, thick, depth), Ground, false);
        }

        /// <summary>A zone of a kind, its trigger box at pos.</summary>
        static ZoneControl Zone(ZoneControl.Zone kind, Vector3 pos, Vector3 size, bool resetOnExit)
        {
            ZoneControl zone = Box<ZoneControl>(kind + "Zone", null, pos, size, 0, true);
            zone.kindOfZone = kind;
            zone.bResetToDefaultOnExit = resetOnExit;
            return zone;
        }

        /// <summary>
        /// A TriggerControl at pos: its collider (size, centred at offset) on the action triggers'
        /// layer, and a child per action type at pos, in order, none mirrored.
        /// </summary>
        static TriggerControl Trigger(string name, Vector3 pos, Vector3 offset, Vector3 size, params Type[] actions)
        {
            TriggerControl trigger = Make<TriggerControl>(name, null, pos);
            Box<Transform>("Trigger", trigger.transform, offset, size, ActionTriggers, true);
            trigger.arrTriggers = new Action[actions.Length];
            for (int i = 0; i < actions.Length; i++) {
                GameObject go = new GameObject(actions[i].Name);
                go.transform.SetParent(trigger.transform, false);
                trigger.arrTriggers[i] = new Action { action = (ActionControl)go.AddComponent(actions[i]) };
            }
            trigger.arrCombos = new Action[0];
            return trigger;
        }

        /// <summary>An object with a box collider (a trigger or solid) on a layer.</summary>
        static T Box<T>(string name, Transform parent, Vector3 pos, Vector3 size, int layer, bool trigger, params Type[] components) where T : Component
        {
            T made = Make<T>(name, parent, pos, components);
            BoxCollider box = made.gameObject.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            made.gameObject.layer = layer;
            return made;
        }

        /// <summary>A CameraShake kept off until a landing or checkpoint turns it on.</summary>
        static CameraShake Shake(GameObject go)
        {
            CameraShake shake = go.GetComponent<CameraShake>() ?? go.AddComponent<CameraShake>();
            shake.curveShakeScale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            shake.enabled = false;
            return shake;
        }

        static GuiControl Gui()
        {
            GuiControl gui = Make<GuiControl>("GUI", null, Vector3.zero, typeof(Camera));
            gui.camGUI = gui.GetComponent<Camera>();
            gui.transPivotCharacters = Make<Transform>("Pivot", gui.transform, new Vector3(0, 0, 2.75f));
            gui.arrCharacterIcons = new RectTransform[3];
            for (int i = 0; i < 3; i++) {
                float a = i * 120 * Mathf.Deg2Rad;
                gui.arrCharacterIcons[i] = Make<RectTransform>("Icon" + i, gui.transPivotCharacters, new Vector3(-(float)Math.Sin(a), 0, -(float)Math.Cos(a)) * 1.5f, typeof(Image));
            }
            gui.AudioNext = Source("AudioNext", gui.transform);
            gui.AudioPrevious = Source("AudioPrevious", gui.transform);
            return gui;
        }

        static SloganControl Slogan()
        {
            SloganControl slogan = Make<SloganControl>("Slogan", null, Vector3.zero, typeof(AudioSource));
            slogan.bg = Make<Image>("Background", slogan.transform, Vector3.zero);
            slogan.slogans = new[] { Make<Text>("Slogan", slogan.transform, Vector3.zero).gameObject };
            slogan.slogans[0].SetActive(false);
            slogan.AudioSrc = slogan.GetComponent<AudioSource>();
            slogan.DeathSounds = Clips("DeathSounds", 2);
            return slogan;
        }

        /// <summary>
        /// A character on layer 8 standing at x on the ground, facing along x (forward turned to +x), its
        /// Animator playing the character's controller from Animator.txt beside the start (the animation
        /// assets' part), its sounds named after their lists, its hands up at walls (the ground's layer;
        /// the objects' triggers, which the action key reaches along the same line, do not hold it back).
        /// </summary>
        static T Character<T>(string name, CharacterControl.NameChar who, float x) where T : CharacterControl
        {
            T c = Make<T>(name, null, new Vector3(x, 0, 0), typeof(Animator), typeof(CharacterController), typeof(DeadControl),
                typeof(AudioCharacterControl), typeof(AudioSource));
            c.transform.rotation = Quaternion.Euler(0, 90, 0);
            c.gameObject.layer = Characters;
            c.Name = who;
            c.transSELF = c.transform;
            c.animCTRL = c.GetComponent<Animator>();
            c.charCTRL = c.GetComponent<CharacterController>();
            c.charCTRL.height = 1.45f;
            c.charCTRL.radius = 0.4f;
            c.charCTRL.center = new Vector3(0, 0.75f, 0);
            c.actionMask = 1 << ActionTriggers;
            c.objectMask = 1 << Objects | 1 << Characters;
            c.arrParticles = new[] { Make<ParticleSystem>("Dust", c.transform, Vector3.zero), Make<ParticleSystem>("Grass", c.transform, Vector3.zero) };
            c.deadCTRL = c.GetComponent<DeadControl>();
            c.deadCTRL.transSELF = c.transform;
            c.transFeet = Make<Transform>("Feet", c.transform, Vector3.zero);
            c.CamShake = Shake(c.gameObject);

            AudioCharacterControl audio = c.GetComponent<AudioCharacterControl>();
            audio.CharCTRL = c;
            audio.Source = c.GetComponent<AudioSource>();
            audio.SourceBackup = Make<AudioSource>("AudioBackup", c.transform, Vector3.zero);
            foreach (System.Reflection.FieldInfo f in typeof(AudioCharacterControl).GetFields())
                if (f.FieldType == typeof(AudioClip[])) f.SetValue(audio, Clips(f.Name, 6));
            audio.BashDoor = Clip("BashDoor");
            c.audioCTRL = audio;

            SetHands hands = Make<SetHands>("Hands", c.transform, new Vector3(0, 1.1f, 0));
            hands.charCTRL = c;
            hands.DirCheck = hands.transform;
            hands.BoxCol = hands.gameObject.AddComponent<BoxCollider>();
            hands.BoxCol.isTrigger = true;
            hands.LayerToCheck = 1 << Ground;
            hands.MaxDistance = 0.8f;
            c.HandCTRL = hands;

            c.animCTRL.runtimeAnimatorController = RuntimeAnimatorController.Load(Path.Combine(AppContext.BaseDirectory, "Animator.txt"), name);
            return c;
        }

        static CheckPointControl CheckPoint(string name, float x, int level, CameraShake shake)
        {
            CheckPointControl point = Box<CheckPointControl>(name, null, new Vector3(x, 0, 0), new Vector3(1, 4, 4), 0, true, typeof(Animation));
            point.transSELF = point.transform;
            point.iAtLevel = level;
            point.CamShake = shake;
            point.GetComponent<Animation>()["Reached"].length = 1;
            return point;
        }

        /// <summary>
        /// One of each object along the way, from x 30 on (the stations block the walk as the level's
        /// puzzles would): crate with its pit and car alarm, plank, door, toggle switch with its door,
        /// pressure switch with the rope dispenser, the jungle garage, the lift pair up to the upper
        /// floor with the urban garage, the rope hanging from it, the rope bridge over a pit with
        /// Spooner's ledge out of it, push zone, crawl zone, toxic barrel, the shroom and the pool; in the city
        /// the plank and the door are metal.
        /// </summary>
        static void Stations(CameraShake camShake, bool city)
        {
            CrateControl crate = Make<CrateControl>("Crate", null, new Vector3(30, 0, 0), typeof(Rigidbody), typeof(AudioSource));
            crate.transSELF = crate.transform;
            crate.GetComponent<Rigidbody>().isKinematic = true;
            Box<Transform>("Body", crate.transform, new Vector3(0, 1, 0), new Vector3(2, 2, 2), Objects, false);
            Box<Transform>("Wall", crate.transform, new Vector3(0, 1, 0), new Vector3(2, 2, 2), Ground, false);
            crate.fallMask = 1 << Ground;
            crate.charMask = 1 << Characters;
            crate.audioDrag = crate.GetComponent<AudioSource>();
            crate.DragSounds = Clips("DragSounds", 2);
            crate.audioDrop = Source("audioDrop", crate.transform);
            crate.ShakeFX = camShake;
            CarAlarm car = Box<CarAlarm>("Car", null, new Vector3(38, 1, 0), new Vector3(3, 2, 4), 0, true, typeof(MeshRenderer), typeof(AudioSource));
            car.CarLights = car.GetComponent<MeshRenderer>();
            car.AlarmSound = car.GetComponent<AudioSource>();
            car.AlarmSound.clip = Clip("AlarmSound");
            crate.CarAlarms = new[] { car };

            PlankControl plank = Make<PlankControl>("Plank", null, new Vector3(45, 0, 0));
            plank.transSELF = plank.transform;
            plank.bMetalPlank = city;
            plank.gameObject.layer = Objects;
            BoxCollider plankBox = plank.gameObject.AddComponent<BoxCollider>();
            plankBox.size = new Vector3(0.3f, 4, 2);
            plankBox.center = new Vector3(0, 2, 0);
            plank.audioPush = Make<AudioSource>("Top", plank.transform, new Vector3(0, 4, 0));
            plank.PushPlank = Clips("PushPlank", 2);
            plank.PushSteel = Clips("PushSteel", 2);
            PlankBreak breaker = Box<PlankBreak>("Break", null, new Vector3(47, 0.5f, 0), new Vector3(4, 1, 4), 0, true);
            breaker.Plank = plank;
            breaker.ParticleUpBreak = Make<ParticleSystem>("DustUp", breaker.transform, Vector3.zero).gameObject;
            breaker.ParticleDownBreak = Make<ParticleSystem>("DustDown", breaker.transform, Vector3.zero).gameObject;
            breaker.ParticleUpBreak.SetActive(false);
            breaker.ParticleDownBreak.SetActive(false);
            breaker.BreakCube = Make<MeshRenderer>("PlankHalf", null, Vector3.zero).gameObject;
            Host.MakePrefab(breaker.BreakCube);

            Door("Door", 55, city ? DoorControl.TypeOfDoor.Metal : DoorControl.TypeOfDoor.Normal);
            ToggleSwitchControl toggle = Box<ToggleSwitchControl>("ToggleSwitch", null, new Vector3(65, 1, 0), new Vector3(1, 2, 2), Objects, true, typeof(MeshFilter));
            toggle.transSELF = toggle.transform;
            toggle.Meshfilter = toggle.GetComponent<MeshFilter>();
            toggle.Meshfilter.mesh = new Mesh { name = "SwitchOn" };
            toggle.OffMesh = new Mesh { name = "SwitchOff" };
            toggle.Door = Door("SwitchDoor", 68, DoorControl.TypeOfDoor.Switch);
            toggle.OnSound = Source("OnSound", toggle.transform);
            toggle.OffSound = Source("OffSound", toggle.transform);

            PressureSwitchControl pressure = Box<PressureSwitchControl>("PressureSwitch", null, new Vector3(75, 0.25f, 0), new Vector3(2, 0.5f, 2), 0, true);
            pressure.transSELF = pressure.transform;
            pressure.TransPlate = Make<Transform>("Plate", pressure.transform, Vector3.zero);
            pressure.objOn = Make<Transform>("On", pressure.transform, Vector3.zero).gameObject;
            pressure.objOff = Make<Transform>("Off", pressure.transform, Vector3.zero).gameObject;
            pressure.OnSound = Make<AudioSource>("OnSound", pressure.transform, Vector3.zero);
            pressure.OffSound = Make<AudioSource>("OffSound", pressure.transform, Vector3.zero);
            pressure.OnClips = Clips("OnClips", 2);
            pressure.OffClips = Clips("OffClips", 2);
            pressure.Dispender = Dispenser();

            GarageJungleControl jungle = Box<GarageJungleControl>("GarageJungle", null, new Vector3(88, 1.5f, 0), new Vector3(3, 3, 2), Objects, false);
            jungle.transSELF = jungle.transform;
            jungle.animCurveOpen = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            jungle.animCurveClose = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            jungle.audioOpen = Source("audioOpen", jungle.transform);
            jungle.audioClose = Source("audioClose", jungle.transform);
            // Deeper than the door: the closing door pushes a body under it out along z.
            jungle.objDead = Box<Transform>("Dead", jungle.transform, new Vector3(0, -1, 0), new Vector3(3, 0.5f, 4), 0, true).gameObject;
            jungle.objDead.tag = "Dead";

            Floor("UpperFloor", 100, 112, 8, 1).gameObject.AddComponent<SurfaceType>().Surface = SurfaceType.Surfaces.Concreet;
            GarageUrbanControl urban = Box<GarageUrbanControl>("GarageUrban", null, new Vector3(102, 9.5f, 0), new Vector3(3, 3, 2), Objects, false, typeof(Animation));
            urban.transSELF = urban.transform;
            urban.anim = urban.GetComponent<Animation>();
            urban.anim["GarageOpen"].length = 1;
            urban.anim["GarageOpen"].move = new Vector3(0, 2.2f, 0);
            urban.anim.enabled = false;
            ElevatorControl bottom = Lift("LiftBottom", new Vector3(105, 1, 0));
            ElevatorControl top = Lift("LiftTop", new Vector3(105, 9, 0));
            bottom.ElevatorDoors = new[] { top, null };
            top.ElevatorDoors = new[] { null, bottom };

            RopeClimbControl rope = Make<RopeClimbControl>("Rope", null, new Vector3(112.5f, 10, 0), typeof(LineRenderer));
            rope.lineRenderer = rope.GetComponent<LineRenderer>();
            rope.transSTART = rope.transform;
            rope.transEND = Make<Transform>("RopeEnd", rope.transform, new Vector3(0, -9, 0));
            rope.ropeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            // Its trigger (110.5-114) and zone (111-114.5) as wide as the rope's swing; the down key reaches the
            // trigger from the upper floor left of it.
            TriggerControl ropeTrigger = Trigger("RopeTrigger", new Vector3(112.5f, 8.5f, 0), new Vector3(-0.25f, 0, 0), new Vector3(3.5f, 1, 1), typeof(RopeDownAction), typeof(RopeLoopAction), typeof(RopeUpAction));
            ((RopeDownAction)ropeTrigger.arrTriggers[0].action).rope = rope;
            ((RopeLoopAction)ropeTrigger.arrTriggers[1].action).rope = rope;
            ropeTrigger.arrTriggers[2].mirror = true;
            // Above a standing head and below the upper floor, so only a jump enters it (in the air: the long ray
            // up to the trigger); a grab holds once the jump's take-off is over, so the jump comes 2.5 units or
            // more before it.
            Zone(ZoneControl.Zone.Rope, new Vector3(112.75f, 4.55f, 0), new Vector3(3.5f, 5.9f, 4), true);

            RopeBridgeControl bridge = Box<RopeBridgeControl>("RopeBridge", null, new Vector3(115, -0.1f, 0), Vector3.one, 0, true, typeof(LineRenderer));
            bridge.lineRenderer = bridge.GetComponent<LineRenderer>();
            bridge.transSTART = bridge.transform;
            bridge.transEND = Make<Transform>("BridgeEnd", null, new Vector3(125, -0.1f, 0));
            bridge.iPoints = 10;
            bridge.fDepth = 0.2f;
            bridge.ropeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            bridge.objCollider = Box<SurfaceType>("Plank", null, Vector3.zero, new Vector3(1, 0.2f, 1), Ground, false).gameObject;
            bridge.objCollider.GetComponent<SurfaceType>().Surface = SurfaceType.Surfaces.Wood;
            Host.MakePrefab(bridge.objCollider);
            // Not reset on leaving: Spooner drops through it out of its depth.
            Zone(ZoneControl.Zone.Bridge, new Vector3(120, 0.7f, 0), new Vector3(8, 2, 4), false);
            Ledge(125);

            Box<PlankPusher>("PushZone", null, new Vector3(130, 1.5f, 0), new Vector3(4, 3, 4), 0, true).bRightSide = true;
            Zone(ZoneControl.Zone.Crawl, new Vector3(133, 1, 0), new Vector3(2, 2, 4), true);
            ToxicBarrelControl barrel = Box<ToxicBarrelControl>("ToxicBarrel", null, new Vector3(137, 1, 0), new Vector3(2, 2, 4), 0, true);
            barrel.TransSELF = barrel.transform;

            ShroomsControl shroom = Box<ShroomsControl>("Shroom", null, new Vector3(155, 1, 0), new Vector3(1, 2, 4), 0, true, typeof(MeshRenderer));
            shroom.Shroom = Make<MeshRenderer>("Mushroom", shroom.transform, Vector3.zero).gameObject;
            shroom.CarLights = shroom.GetComponent<MeshRenderer>();

            // The pool past the level end (176-179), up to its edge: its right wall under the ground's thin top is
            // no wall for the hands, so Husk gets close enough for his jump holding up to take him onto the edge
            // (he hangs there at z -2; a jump in the zone lets go, and so does climbing down into the let-go zone
            // below him there, behind the jump's path; the top-out on the edge takes him up onto the ground);
            // Spooner's ledge at that wall. The pool's floor is a zone of its own, kept on leaving, so one let go
            // into the pool is in the pool zone again.
            Box<Transform>("PoolWall", null, new Vector3(179.5f, -1.25f, 0), new Vector3(1, 1.5f, 8), 0, false);
            Zone(ZoneControl.Zone.Pool, new Vector3(177.5f, -0.75f, 0), new Vector3(3, 2.5f, 4), true);
            Zone(ZoneControl.Zone.Pool, new Vector3(177.5f, -1.5f, 0), new Vector3(3, 1, 4), false);
            Zone(ZoneControl.Zone.LetGo, new Vector3(178.5f, -0.7f, -3), new Vector3(2, 0.8f, 2), true);
            Trigger("PoolUp", new Vector3(179, -1.1f, 0), new Vector3(0.25f, 0.5f, 0), new Vector3(0.5f, 0.6f, 1), typeof(PoolUpAction));
            Trigger("PoolTop", new Vector3(179.5f, 0.5f, 0), Vector3.zero, new Vector3(1, 1, 5), typeof(TreeEndAction));
            Ledge(179);
        }

        /// <summary>
        /// Spooner's ledge at the right wall at x of a pit 2 deep: his jump from the pit's floor (where
        /// his hands keep him 0.4 to 0.8 off the wall) takes him up onto the ground.
        /// </summary>
        static void Ledge(float x)
        {
            Trigger("OneUp", new Vector3(x, 0, 0), new Vector3(-0.5f, -0.45f, 0), Vector3.one, typeof(OneUpAction));
        }

        /// <summary>
        /// The tree at 142 (its trunk's triggers at the foot: up; the middle, out of reach of a standing
        /// character and of one sliding down out of its zone: a jump into its zone grabs it, as does the
        /// down key at a jump's height beside it; the top of the branch: up onto it, down from it; its zone
        /// above a standing head) and the stairs at 148 up to the steel floor (148-152, 3.6 high: a drop that
        /// does not kill; the cliff at 218 does).
        /// </summary>
        static void Climbs()
        {
            Floor("Branch", 142, 145, 3.6f, 0.5f, 2);
            // Deep enough for the climber at z -2.
            Vector3 size = new Vector3(1.2f, 1, 5);
            Trigger("TreeFoot", new Vector3(142, 0.5f, 0), Vector3.zero, size, typeof(TreeUpAction));
            Trigger("TreeTrunk", new Vector3(142, 1.95f, 0), Vector3.zero, size, typeof(TreeLoopAction), typeof(TreeDownwardsAction));
            Trigger("TreeTop", new Vector3(142, 4.1f, 0), Vector3.zero, size, typeof(TreeEndAction), typeof(TreeDownAction));
            Zone(ZoneControl.Zone.Tree, new Vector3(141.25f, 3.1f, 0), new Vector3(3.5f, 3, 4), true);

            Floor("StairFloor", 148, 152, 3.6f, 0.5f).gameObject.AddComponent<SurfaceType>().Surface = SurfaceType.Surfaces.Steel;
            ((StairUpAction)Trigger("StairsUp", new Vector3(148, 0.5f, 0), new Vector3(-0.5f, 0, 0), Vector3.one, typeof(StairUpAction), typeof(StairReachAction)).arrTriggers[0].action).IsSteel = true;
            ((StairDownAction)Trigger("StairsDown", new Vector3(148, 4.1f, 0), new Vector3(-0.5f, 0, 0), Vector3.one, typeof(StairDownAction)).arrTriggers[0].action).IsSteel = true;
        }

        /// <summary>
        /// What the player passes by: the tutorial hints for the switch keys (Husk, at 5) and the action
        /// key (Tent, at 26), flies at 8, a bird at 12 and one that flies off when reached at 15, the
        /// camera's point of interest over the bridge and the head-down zone at 165.
        /// </summary>
        static void Surroundings()
        {
            Tutorial(5, CharacterControl.NameChar.Husk, TutControl.KindOfKey.Triggers, "Switch with key");
            Tutorial(26, CharacterControl.NameChar.Tent, TutControl.KindOfKey.Action, "Push the crate with key");

            Flys flies = Make<Flys>("Flies", null, new Vector3(8, 1, 0), typeof(AudioSource));
            flies.Source = flies.GetComponent<AudioSource>();
            flies.FlySounds = Clips("FlySounds", 2);
            Bird<BirdControl>("Bird", 12);
            BirdWayPointControl bird = Bird<BirdWayPointControl>("BirdWayPoint", 15);
            bird.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            bird.GetComponent<SphereCollider>().radius = 1.5f;
            bird.target = new Vector3(24, 6, 0);

            CameraPointOfIntrest poi = Make<CameraPointOfIntrest>("PointOfInterest", null, new Vector3(120, 2, 0));
            poi.SizeOfCamera = 7;
            poi.TransFocus = Make<Transform>("Focus", poi.transform, new Vector3(0, 1, 0));
            poi.TransOuter = Make<Transform>("Outer", poi.transform, Vector3.zero);
            poi.TransOuter.localScale = Vector3.one * 24;
            poi.TransInner = Make<Transform>("Inner", poi.TransOuter, Vector3.zero);
            poi.TransInner.localScale = Vector3.one * 0.5f;

            Box<HeadDown>("HeadDown", null, new Vector3(165, 1, 0), new Vector3(2, 2, 4), 0, true);
        }

        /// <summary>A hint zone at x for one character, its text two levels under the panel it shows.</summary>
        static void Tutorial(float x, CharacterControl.NameChar who, TutControl.KindOfKey key, string info)
        {
            TutControl tut = Box<TutControl>("Tutorial" + who, null, new Vector3(x, 1, 0), new Vector3(2, 4, 4), 0, true);
            GameObject panel = Make<RectTransform>("Panel", tut.transform, new Vector3(0, 3, 0), typeof(Image)).gameObject;
            tut.txtInfo = Make<Text>("Info", Make<RectTransform>("Frame", panel.transform, Vector3.zero).transform, Vector3.zero);
            tut.forThisChar = who;
            tut.kindOfKey = key;
            tut.info = info;
        }

        /// <summary>A bird on the ground at x with its clips and sounds.</summary>
        static T Bird<T>(string name, float x) where T : BirdControl
        {
            T bird = Make<T>(name, null, new Vector3(x, 0, 0), typeof(Animation), typeof(AudioSource));
            bird.transSELF = bird.transform;
            bird.animCTRL = bird.GetComponent<Animation>();
            foreach (string clip in new[] { "Bird_Idle", "Bird_Pick", "Bird_Fly" }) bird.animCTRL[clip].length = 1;
            bird.animCTRL["Bird_Pick"].events.Add(("PlayShirp", 0.3f));
            bird.animCTRL["Bird_Fly"].events.Add(("PlayFlyAway", 0.1f));
            bird.AudioBird = bird.GetComponent<AudioSource>();
            bird.Shirp = Clip("Shirp");
            bird.FlyAway = Clip("FlyAway");
            return bird;
        }

        /// <summary>
        /// A door: its trigger on the objects' layer (none for a switch door, which only its switch opens), a
        /// solid collision child, meshes and sounds; a metal door, which only Tent's bash opens, has no trigger:
        /// its solid collider on the objects' layer is its collision.
        /// </summary>
        static DoorControl Door(string name, float x, DoorControl.TypeOfDoor type)
        {
            Vector3 pos = new Vector3(x, 1.5f, 0);
            bool metal = type == DoorControl.TypeOfDoor.Metal;
            DoorControl door = type == DoorControl.TypeOfDoor.Switch ? Make<DoorControl>(name, null, pos, typeof(MeshFilter))
                : Box<DoorControl>(name, null, pos, metal ? new Vector3(0.3f, 3, 2) : new Vector3(2, 3, 2), Objects, !metal, typeof(MeshFilter));
            door.transSELF = door.transform;
            door.DoorType = type;
            door.Meshfilter = door.GetComponent<MeshFilter>();
            door.Meshfilter.mesh = new Mesh { name = "DoorClosed" };
            door.OpenMesh = new Mesh { name = "DoorOpen" };
            door.DoorBroke = new Mesh { name = "DoorBroken" };
            door.audioOpenDoor = Source("audioOpenDoor", door.transform);
            door.audioCloseDoor = Source("audioCloseDoor", door.transform);
            door.audioBreakDoor = Source("audioBreakDoor", door.transform);
            door.P_Break = Make<ParticleSystem>("Splinters", door.transform, Vector3.zero).gameObject;
            door.P_Break.SetActive(false);
            door.CollDoor = (metal ? door.transform : Box<Transform>("Collision", door.transform, Vector3.zero, new Vector3(0.3f, 3, 2), 0, false)).GetComponent<BoxCollider>();
            return door;
        }

        /// <summary>The rope dispenser above the pressure switch; its rope segments hang 0.72 apart.</summary>
        static Dispenser Dispenser()
        {
            Dispenser dispenser = Box<Dispenser>("Dispenser", null, new Vector3(80, 4, 0), Vector3.one, Objects, true, typeof(Animation), typeof(LineRenderer), typeof(AudioSource));
            dispenser.transSELF = dispenser.transform;
            dispenser.anim = dispenser.GetComponent<Animation>();
            dispenser.anim["RopeDispenserIdle"].length = 1;
            dispenser.anim["RopeDispenderTurnedOn"].length = 1;
            dispenser.anim["RopeDispenserIdle2"].length = 1;
            typeof(Dispenser).GetField("_lineRenderer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(dispenser, dispenser.GetComponent<LineRenderer>());
            dispenser.SwitchOff = Make<Transform>("SwitchOff", dispenser.transform, Vector3.zero).gameObject;
            dispenser.Begin = Make<Transform>("Begin", dispenser.transform, Vector3.zero);
            dispenser.End = Make<Transform>("End", dispenser.transform, new Vector3(0, -3.6f, 0));
            dispenser.TransWheel = Make<Transform>("Wheel", dispenser.transform, new Vector3(0, 0.5f, 0));
            dispenser.WheelPositions = new Transform[4];
            for (int i = 0; i < 4; i++) dispenser.WheelPositions[i] = Make<Transform>("WheelPoint", dispenser.TransWheel, new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0));
            dispenser.objParticles = Make<ParticleSystem>("Particles", dispenser.transform, Vector3.zero).gameObject;
            dispenser.arrRopes = new Transform[5];
            for (int i = 0; i < 5; i++) dispenser.arrRopes[i] = Make<Transform>("RopePart", dispenser.transform, new Vector3(0, -0.72f * i, 0));
            GameObject dispensed = Make<Transform>("DispensedRope", dispenser.transform, Vector3.zero).gameObject;
            dispensed.SetActive(false);
            dispenser.ObjectsToActivate = new[] { dispensed };
            dispenser.RopeDespenderSound = dispenser.GetComponent<AudioSource>();
            dispenser.RopeDespenderSound.clip = Clip("RopeDespenderSound");
            return dispenser;
        }

        static ElevatorControl Lift(string name, Vector3 pos)
        {
            ElevatorControl lift = Box<ElevatorControl>(name, null, pos, new Vector3(2, 2, 2), Objects, true, typeof(Animation), typeof(AudioSource));
            lift.transSELF = lift.transform;
            lift.anim = lift.GetComponent<Animation>();
            lift.anim["LiftOpen"].length = 0.5f;
            lift.anim["LiftClose"].length = 0.5f;
            lift.LiftSound = lift.GetComponent<AudioSource>();
            lift.LiftSound.clip = Clip("LiftSound");
            return lift;
        }

        #endregion
    }
}
