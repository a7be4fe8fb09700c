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

        static AudioClip Clip(string name = "clip") { return new AudioClip { name = name, length = 0.5f }; }

        /// <summary>n clips named name0, name1, ...</summary>
        static AudioClip[] Clips(int n, string name = "clip")
        {
            AudioClip[] clips = new AudioClip[n];
            for (int i = 0; i < n; i++) clips[i] = Clip(name + i);
            return clips;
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

            Intro();
        }

        static GameMenuControl Menu(Transform root)
        {
            GameMenuControl menu = Make<GameMenuControl>("GameMenu", root, Vector3.zero, typeof(AudioSource));
            menu.audioButton = menu.GetComponent<AudioSource>();
            menu.SelectClip = Clip("Select"); menu.HoverClip = Clip("Hover"); menu.ReturnClip = Clip("Return");
            menu.ForwardClip = Clip("Forward"); menu.BackwardClip = Clip("Backward");
            menu.UnlockedClip = Clip("Unlocked"); menu.LockedClip = Clip("Locked");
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

        /// <summary>A comic panel: its camera and one renderer whose image is StreamingAssets/Comic3D/Scene_nnn/Comic_nnn/Panel.gaac.</summary>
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
            comic.ForwardSound = Make<AudioSource>("Forward", comic.transform, Vector3.zero);
            comic.BackwardSound = Make<AudioSource>("Backward", comic.transform, Vector3.zero);
            comic.ForwardSound.clip = Clip();
            comic.BackwardSound.clip = Clip();
            comic.InfoController = Make<Text>("Info", comic.transform, Vector3.zero).gameObject;
            comic.InfoController.SetActive(false);
            Make<LoadSceneInControl>("LoadSceneIn", null, Vector3.zero);
        }

        #endregion

        #region Chapters

        const int Ground = 11, Characters = 8, ActionTriggers = 12, Objects = 16;

        /// <summary>
        /// Chapter n (0-based) along x: the start checkpoint at 0, the walk, a checkpoint at 60, the
        /// objects from 30 on, the level end at 170; a dead trigger behind the start at -10.
        /// </summary>
        static void Chapter(int chapter)
        {
            int first = ControlCenter.GetLevelByChapter(chapter);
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

            Box<Transform>("Ground", null, new Vector3(90, -0.5f, 0), new Vector3(260, 1, 4), Ground, false);

            Husk = Character<HuskControl>("Husk", CharacterControl.NameChar.Husk, 0);
            Spooner = Character<SpoonerControl>("Spooner", CharacterControl.NameChar.Spooner, 1);
            Tent = Character<TentControl>("Tent", CharacterControl.NameChar.Tent, 2);
            game.arrayCharacters = new CharacterControl[] { Husk, Spooner, Tent };
            cam.transCHAR = Husk.transSELF;

            CheckPointControl end = CheckPoint("LevelEnd", 170, chapter < 8 ? ControlCenter.GetLevelByChapter(chapter + 1) : first + 9, camShake);
            end.bCheckPoint = false;
            end.bEndOfDemo = chapter == 8;
            game.checkpoints = new[] { CheckPoint("CheckPoint", 60, first + 1, camShake), end };

            HiddenObjectControl hidden = Make<HiddenObjectControl>("HiddenObject", null, new Vector3(20, 1, 0), typeof(SphereCollider), typeof(AudioSource));
            hidden.GetComponent<SphereCollider>().isTrigger = true;
            hidden.Diamond = Make<MeshRenderer>("Diamond", hidden.transform, Vector3.zero).gameObject;
            hidden.audioDiamond = hidden.GetComponent<AudioSource>();
            hidden.audioDiamond.clip = Clip();
            hidden.HiddenItemNR = chapter;

            Box<DeadTrigger>("DeadTrigger", null, new Vector3(-10, 1, 0), new Vector3(1, 4, 4), 0, true).gameObject.tag = "Dead";
            Box<NuclearTrigger>("NuclearTrigger", null, new Vector3(-14, 1, 0), new Vector3(1, 4, 4), 0, true);

            Stations(camShake);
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
            gui.AudioNext = Make<AudioSource>("Next", gui.transform, Vector3.zero);
            gui.AudioPrevious = Make<AudioSource>("Previous", gui.transform, Vector3.zero);
            return gui;
        }

        static SloganControl Slogan()
        {
            SloganControl slogan = Make<SloganControl>("Slogan", null, Vector3.zero, typeof(AudioSource));
            slogan.bg = Make<Image>("Background", slogan.transform, Vector3.zero);
            slogan.slogans = new[] { Make<Text>("Slogan", slogan.transform, Vector3.zero).gameObject };
            slogan.slogans[0].SetActive(false);
            slogan.AudioSrc = slogan.GetComponent<AudioSource>();
            slogan.DeathSounds = Clips(2);
            return slogan;
        }

        /// <summary>
        /// A character on layer 8 standing at x on the ground, facing along x (forward turned to +x), its
        /// Animator playing the character's controller from Animator.txt beside the start (the animation
        /// assets' part), its sounds named after their lists.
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
                if (f.FieldType == typeof(AudioClip[])) f.SetValue(audio, Clips(6, f.Name));
            audio.BashDoor = Clip("BashDoor");
            c.audioCTRL = audio;

            SetHands hands = Make<SetHands>("Hands", c.transform, new Vector3(0, 1.1f, 0));
            hands.charCTRL = c;
            hands.DirCheck = hands.transform;
            hands.BoxCol = hands.gameObject.AddComponent<BoxCollider>();
            hands.BoxCol.isTrigger = true;
            hands.LayerToCheck = 1 << Objects | 1 << Ground;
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
        /// puzzles would): crate and car alarm, plank, door, toggle switch with its door, pressure
        /// switch with the rope dispenser, both garages, the lift pair, rope bridge, push zone, crawl
        /// zone, toxic barrel, the rope hanging from the lifts' upper floor with its trigger and actions,
        /// and the shroom.
        /// </summary>
        static void Stations(CameraShake camShake)
        {
            CrateControl crate = Make<CrateControl>("Crate", null, new Vector3(30, 0, 0), typeof(Rigidbody), typeof(AudioSource));
            crate.transSELF = crate.transform;
            crate.GetComponent<Rigidbody>().isKinematic = true;
            Box<Transform>("Body", crate.transform, new Vector3(0, 1, 0), new Vector3(2, 2, 2), Objects, false);
            crate.fallMask = 1 << Ground;
            crate.charMask = 1 << Characters;
            crate.audioDrag = crate.GetComponent<AudioSource>();
            crate.DragSounds = Clips(2);
            crate.audioDrop = Make<AudioSource>("Drop", crate.transform, Vector3.zero);
            crate.ShakeFX = camShake;
            CarAlarm car = Box<CarAlarm>("Car", null, new Vector3(38, 1, 0), new Vector3(3, 2, 4), 0, true, typeof(MeshRenderer), typeof(AudioSource));
            car.CarLights = car.GetComponent<MeshRenderer>();
            car.AlarmSound = car.GetComponent<AudioSource>();
            car.AlarmSound.clip = Clip();
            crate.CarAlarms = new[] { car };

            PlankControl plank = Make<PlankControl>("Plank", null, new Vector3(45, 0, 0));
            plank.transSELF = plank.transform;
            plank.gameObject.layer = Objects;
            BoxCollider plankBox = plank.gameObject.AddComponent<BoxCollider>();
            plankBox.size = new Vector3(0.3f, 4, 2);
            plankBox.center = new Vector3(0, 2, 0);
            plank.audioPush = Make<AudioSource>("Top", plank.transform, new Vector3(0, 4, 0));
            plank.PushPlank = Clips(2);
            plank.PushSteel = Clips(2);
            PlankBreak breaker = Box<PlankBreak>("Break", null, new Vector3(47, 0.5f, 0), new Vector3(4, 1, 4), 0, true);
            breaker.Plank = plank;
            breaker.ParticleUpBreak = Make<ParticleSystem>("DustUp", breaker.transform, Vector3.zero).gameObject;
            breaker.ParticleDownBreak = Make<ParticleSystem>("DustDown", breaker.transform, Vector3.zero).gameObject;
            breaker.ParticleUpBreak.SetActive(false);
            breaker.ParticleDownBreak.SetActive(false);
            breaker.BreakCube = Make<MeshRenderer>("PlankHalf", null, Vector3.zero).gameObject;
            Host.MakePrefab(breaker.BreakCube);

            Door("Door", 55, DoorControl.TypeOfDoor.Normal);
            ToggleSwitchControl toggle = Box<ToggleSwitchControl>("ToggleSwitch", null, new Vector3(65, 1, 0), new Vector3(1, 2, 2), Objects, true, typeof(MeshFilter));
            toggle.transSELF = toggle.transform;
            toggle.Meshfilter = toggle.GetComponent<MeshFilter>();
            toggle.Meshfilter.mesh = new Mesh { name = "SwitchOn" };
            toggle.OffMesh = new Mesh { name = "SwitchOff" };
            toggle.Door = Door("SwitchDoor", 68, DoorControl.TypeOfDoor.Switch);
            toggle.OnSound = Make<AudioSource>("On", toggle.transform, Vector3.zero);
            toggle.OffSound = Make<AudioSource>("Off", toggle.transform, Vector3.zero);

            PressureSwitchControl pressure = Box<PressureSwitchControl>("PressureSwitch", null, new Vector3(75, 0.25f, 0), new Vector3(2, 0.5f, 2), 0, true);
            pressure.transSELF = pressure.transform;
            pressure.TransPlate = Make<Transform>("Plate", pressure.transform, Vector3.zero);
            pressure.objOn = Make<Transform>("On", pressure.transform, Vector3.zero).gameObject;
            pressure.objOff = Make<Transform>("Off", pressure.transform, Vector3.zero).gameObject;
            pressure.OnSound = Make<AudioSource>("OnSound", pressure.transform, Vector3.zero);
            pressure.OffSound = Make<AudioSource>("OffSound", pressure.transform, Vector3.zero);
            pressure.OnClips = Clips(2);
            pressure.OffClips = Clips(2);
            pressure.Dispender = Dispenser();

            GarageJungleControl jungle = Box<GarageJungleControl>("GarageJungle", null, new Vector3(88, 1.5f, 0), new Vector3(3, 3, 2), Objects, false);
            jungle.transSELF = jungle.transform;
            jungle.animCurveOpen = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            jungle.animCurveClose = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            jungle.audioOpen = Make<AudioSource>("Open", jungle.transform, Vector3.zero);
            jungle.audioClose = Make<AudioSource>("Close", jungle.transform, Vector3.zero);
            jungle.objDead = Box<Transform>("Dead", jungle.transform, new Vector3(0, -1, 0), new Vector3(3, 0.5f, 2), 0, true).gameObject;
            jungle.objDead.tag = "Dead";
            GarageUrbanControl urban = Box<GarageUrbanControl>("GarageUrban", null, new Vector3(95, 1.5f, 0), new Vector3(3, 3, 2), Objects, false, typeof(Animation));
            urban.transSELF = urban.transform;
            urban.anim = urban.GetComponent<Animation>();
            urban.anim["GarageOpen"].length = 1;
            urban.anim.enabled = false;

            Box<Transform>("UpperFloor", null, new Vector3(108, 7.5f, 0), new Vector3(8, 1, 4), Ground, false);
            ElevatorControl bottom = Lift("LiftBottom", new Vector3(105, 1, 0));
            ElevatorControl top = Lift("LiftTop", new Vector3(105, 9, 0));
            bottom.ElevatorDoors = new[] { top, null };
            top.ElevatorDoors = new[] { null, bottom };

            RopeBridgeControl bridge = Box<RopeBridgeControl>("RopeBridge", null, new Vector3(115, 0, 0), Vector3.one, 0, true, typeof(LineRenderer));
            bridge.lineRenderer = bridge.GetComponent<LineRenderer>();
            bridge.transSTART = bridge.transform;
            bridge.transEND = Make<Transform>("BridgeEnd", null, new Vector3(125, 0, 0));
            bridge.iPoints = 10;
            bridge.ropeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            bridge.objCollider = Box<Transform>("Plank", null, Vector3.zero, new Vector3(1, 0.2f, 1), Ground, false).gameObject;
            Host.MakePrefab(bridge.objCollider);
            Box<ZoneControl>("BridgeZone", null, new Vector3(120, 1, 0), new Vector3(10, 2, 4), 0, true).kindOfZone = ZoneControl.Zone.Bridge;

            Box<PlankPusher>("PushZone", null, new Vector3(130, 1.5f, 0), new Vector3(4, 3, 4), 0, true).bRightSide = true;
            ZoneControl crawl = Box<ZoneControl>("CrawlZone", null, new Vector3(133, 1, 0), new Vector3(2, 2, 4), 0, true);
            crawl.kindOfZone = ZoneControl.Zone.Crawl;
            crawl.bResetToDefaultOnExit = true;
            ToxicBarrelControl barrel = Box<ToxicBarrelControl>("ToxicBarrel", null, new Vector3(137, 1, 0), new Vector3(2, 2, 4), 0, true);
            barrel.TransSELF = barrel.transform;

            RopeClimbControl rope = Make<RopeClimbControl>("Rope", null, new Vector3(112.5f, 10, 0), typeof(LineRenderer));
            rope.lineRenderer = rope.GetComponent<LineRenderer>();
            rope.transSTART = rope.transform;
            rope.transEND = Make<Transform>("RopeEnd", rope.transform, new Vector3(0, -9, 0));
            rope.ropeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            TriggerControl trigger = Make<TriggerControl>("RopeTrigger", null, new Vector3(112.5f, 8.5f, 0));
            Box<Transform>("Trigger", trigger.transform, Vector3.zero, Vector3.one, ActionTriggers, true);
            RopeDownAction down = Make<RopeDownAction>("RopeDown", trigger.transform, Vector3.zero);
            down.rope = rope;
            RopeLoopAction loop = Make<RopeLoopAction>("RopeLoop", trigger.transform, Vector3.zero);
            loop.rope = rope;
            RopeUpAction up = Make<RopeUpAction>("RopeUp", trigger.transform, Vector3.zero);
            trigger.arrTriggers = new[] { new Action { action = down }, new Action { action = loop }, new Action { action = up, mirror = true } };
            trigger.arrCombos = new Action[0];

            ShroomsControl shroom = Box<ShroomsControl>("Shroom", null, new Vector3(155, 1, 0), new Vector3(1, 2, 4), 0, true, typeof(MeshRenderer));
            shroom.Shroom = Make<MeshRenderer>("Mushroom", shroom.transform, Vector3.zero).gameObject;
            shroom.CarLights = shroom.GetComponent<MeshRenderer>();
        }

        /// <summary>A door: its trigger on the objects' layer, a solid collision child, meshes and sounds.</summary>
        static DoorControl Door(string name, float x, DoorControl.TypeOfDoor type)
        {
            DoorControl door = Box<DoorControl>(name, null, new Vector3(x, 1.5f, 0), new Vector3(2, 3, 2), Objects, true, typeof(MeshFilter));
            door.transSELF = door.transform;
            door.DoorType = type;
            door.Meshfilter = door.GetComponent<MeshFilter>();
            door.Meshfilter.mesh = new Mesh { name = "DoorClosed" };
            door.OpenMesh = new Mesh { name = "DoorOpen" };
            door.DoorBroke = new Mesh { name = "DoorBroken" };
            door.audioOpenDoor = Make<AudioSource>("Open", door.transform, Vector3.zero);
            door.audioCloseDoor = Make<AudioSource>("Close", door.transform, Vector3.zero);
            door.audioBreakDoor = Make<AudioSource>("Break", door.transform, Vector3.zero);
            door.P_Break = Make<ParticleSystem>("Splinters", door.transform, Vector3.zero).gameObject;
            door.P_Break.SetActive(false);
            door.CollDoor = Box<Transform>("Collision", door.transform, Vector3.zero, new Vector3(0.3f, 3, 2), 0, false).GetComponent<BoxCollider>();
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
            return lift;
        }

        #endregion
    }
}
