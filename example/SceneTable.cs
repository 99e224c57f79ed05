// The engine's part that Unity's player does from the scenes and prefabs, which are not written:
// for each scene the game loads, the root objects and the root scripts it holds, as placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneTable
{
    /// <summary>An object of a scene: its path from the scene's root, tag and scripts.</summary>
    public class Entry
    {
        public string path;
        public string tag;
        public Type[] scripts;
        /// <summary>Serialized arrays the scene fills with blank placeholders: "Script.field" = length.</summary>
        public Dictionary<string, int> arrays = new Dictionary<string, int>();
        /// <summary>Serialized values the scene sets: "Script.field" = value.</summary>
        public Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>Serialized references to children of the object: "Script.field" = child path.</summary>
        public Dictionary<string, string> children = new Dictionary<string, string>();
        /// <summary>The object starts hidden.</summary>
        public bool hidden;
    }

    static Entry E(string path, params Type[] scripts)
    {
        return new Entry { path = path, scripts = scripts };
    }

    static Entry Camera()
    {
        Entry e = E("Main Camera", typeof(Camera));
        e.tag = "MainCamera";
        return e;
    }

    static Entry With(this Entry e, string field, int length)
    {
        e.arrays[field] = length;
        return e;
    }

    static Entry Set(this Entry e, string field, object value)
    {
        e.values[field] = value;
        return e;
    }

    static Entry Child(this Entry e, string field, string path)
    {
        e.children[field] = path;
        return e;
    }

    static Entry Hidden(this Entry e)
    {
        e.hidden = true;
        return e;
    }

    /// <summary>Every scene holds SaInit, which builds the persistent Global object once.</summary>
    static Entry Init()
    {
        return E("SaInit", typeof(SaInit));
    }

    static Entry Player()
    {
        return E("player", typeof(Ball), typeof(BallDots), typeof(BallAnimation), typeof(Segment)).With("Segment.ballSprites", 4);
    }

    static Entry[] Guide()
    {
        return new[] { Init(), Camera(), E("GameManager", typeof(GameManager)).With("GameManager.obstaclePrefabs", 12).With("GameManager.chestPrefabs", 3).With("GameManager.haloPrefabs", 3), E("Canvas"), Player() };
    }

    static Entry[] LobbyScene()
    {
        return new[] { Init(), Camera(), E("Canvas", typeof(Lobby)), E("Canvas/coinButton", typeof(Coin)) };
    }

    /// <summary>Scene name to its objects, in the order of the build's scene list.</summary>
    public static readonly List<KeyValuePair<string, Entry[]>> Scenes = new List<KeyValuePair<string, Entry[]>>
    {
        Scene("singleMain", Init(), Camera(), E("Canvas", typeof(SingleMain), typeof(AudioSource)).With("SingleMain.soundSprites", 2).With("SingleMain.musicSprites", 2)),
        Scene(Global.sceneSingleLevel, Init(), Camera(), E("Canvas", typeof(Level)),
            E("Canvas/mapPanel", typeof(LevelPanel)).With("LevelPanel.mapPrefabs", 2),
            E("Canvas0"), E("Canvas0/mapPanel", typeof(LevelPanel)).With("LevelPanel.mapPrefabs", 2).Set("LevelPanel.isBg", true),
            E("Canvas/heartButton", typeof(Heart)), E("Canvas/coinButton", typeof(SingleCoin)), E("Canvas/starButton", typeof(Star))),
        Scene(Global.sceneSingleStory, Init(), Camera(), E("Canvas", typeof(SingleStory)).Child("SingleStory.doneButton", "doneButton"), E("Canvas/doneButton").Hidden()),
        Scene(Global.sceneSingleLoading, Init(), Camera(), E("Canvas", typeof(Loading)), E("Canvas/loadPanel", typeof(LoadPanel))),
        Scene("singleChapter", Init(), Camera(), E("Canvas", typeof(RunLevel)), E("Canvas/levelPanel", typeof(RunLevelPanel))),
        Scene("singleGame", Init(), Camera(), E("SingleManager", typeof(SingleManager)).With("SingleManager.gridPrefabs", 2),
            E("Canvas", typeof(MusicStatus), typeof(AudioSource)), Player()),
        Scene(Global.sceneSingleGuide, Guide()),
        Scene(Global.sceneGuide, Guide()),
        Scene("lobby", LobbyScene()),
        Scene("diff", Init(), Camera(), E("Canvas", typeof(Diff))),
        Scene(Global.sceneArena, Init(), Camera(), E("GameManager", typeof(GameManager)).With("GameManager.obstaclePrefabs", 11).With("GameManager.chestPrefabs", 4).With("GameManager.haloPrefabs", 3), E("Canvas"), Player(),
            E("Canvas/starFg1").Hidden(), E("Canvas/starFg2").Hidden(), E("Canvas/starFg3").Hidden()),
        Scene("end", Init(), Camera(), E("Canvas", typeof(GameEnd))),
        // After an arena round, the screen to play again: the lobby's content.
        Scene("replay", LobbyScene()),
    };

    static KeyValuePair<string, Entry[]> Scene(string name, params Entry[] entries)
    {
        return new KeyValuePair<string, Entry[]>(name, entries);
    }

    static GameObject globalPrefab;

    /// <summary>Hands the scene list and the loader to the engine.</summary>
    public static void Install()
    {
        EngineHost.Scenes = Scenes.ConvertAll(s => s.Key);
        EngineHost.SceneLoader = Build;
        FlopPrefab();
        ArenaPrefabs();
        // Each level of the two maps is one segment of some height, which its progress counts.
        for (int no = 1; no <= 30; no++)
        {
            GameObject segment = Resources.Load("levels/lv" + no + "-1") as GameObject;
            if (Array.Find(segment.GetComponents<Component>(), c => c is LevelData) == null)
            {
                LevelData level = segment.AddComponent<LevelData>();
                level.subLevels = 1;
                level.offsetY = 10f;
            }
        }
        // The second map, levels 11 to 30, lies under a cloud, hidden and still until the map starts it.
        GameObject cloud = (Resources.Load("mapPrefabs1", typeof(GameObject)) as GameObject).transform.Find("fg_cloud").gameObject;
        cloud.SetActive(false);
        cloud.GetComponent<Motion>().enabled = false;
        cloud.GetComponent<MoveLoop>().enabled = false;
    }

    /// <summary>The arena's Resources panels: their scripts and the arrays those index.</summary>
    static void ArenaPrefabs()
    {
        DailyAward daily = (Resources.Load("dailyPanel") as GameObject).GetComponent<DailyAward>();
        Blanks(daily, 3, "bgSprites");
        Blanks(daily, 2, "coinSprites");
        Blanks(daily, 7, "dayGraySprites", "dayWhiteSprites", "dayBlueSprites");
        Blanks((Resources.Load("shopPanel") as GameObject).GetComponent<Shop>(), 2, "skinSprites", "propSprites");
        Gift gift = (Resources.Load("giftPanel") as GameObject).GetComponent<Gift>();
        Blanks(gift, 3, "boxSprs");
        Blanks(gift, 2, "iconSprs");
        gift.boxes = new Transform[3];
        for (int i = 0; i < gift.boxes.Length; i++)
        {
            gift.boxes[i] = gift.transform.Find("boxes/" + i);
        }
    }

    /// <summary>The Global prefab: what it holds that no code adds.</summary>
    static GameObject GlobalPrefab()
    {
        if (globalPrefab == null)
        {
            globalPrefab = Resources.Load("Global") as GameObject;
            globalPrefab.AddComponent<SaUIMgr>();
            // The panel prefabs that no code asks for their script hold it.
            SaUIMgr ui = globalPrefab.GetComponent<SaUIMgr>();
            ui.prefabGetCoin.AddComponent<GetCoinPanel>();
            ui.prefabFreeCoin.AddComponent<FreeCoinPanel>();
            ui.prefabFreeCoinL.AddComponent<FreeCoinPanel>();
            ui.prefabGetLife.AddComponent<GetLifePanel>();
            ui.prefabBuyLife.AddComponent<BuyLifePanel>();
            ui.prefabBuyLifeL.AddComponent<BuyLifePanel>();
            ui.prefabFreeLife.AddComponent<FreeLifePanel>();
            ui.prefabFreeLifeL.AddComponent<FreeLifePanel>();
            ui.prefabFlyCoin.AddComponent<FlyCoin>();
            ui.prefabFlyHeart.AddComponent<FlyHeart>();
            ui.prefabLose.AddComponent<Lose>();
            ui.prefabLoseL.AddComponent<Lose>();
            ui.prefabRetry.AddComponent<Retry>();
            ui.prefabRetryL.AddComponent<Retry>();
            ui.prefabEnterName.AddComponent<NamePanel>();
            ui.prefabGuideMission1.AddComponent<GuideMission1>();
            ui.prefabLightBall.AddComponent<LightBall>();
            Blanks(ui.prefabGuideNote.AddComponent<GuideNotePanel>(), 4, "dialogSprites");
            Blanks(ui, 20, "missionIcons");
            Blanks(ui, 3, "diamondsSp");
            ui.prefabMission.AddComponent<Mission>();
            GameObject panel = ui.prefabMission.transform.Find("popBox/panel").gameObject;
            panel.AddComponent<UITableView>().content = (RectTransform)panel.transform.Find("content");
            MissionTableViewCell cell = panel.AddComponent<MissionTableView>().cellPrefab.AddComponent<MissionTableViewCell>();
            cell.iconImage = cell.transform.Find("icon").GetComponent<Image>();
            cell.finishButton = cell.transform.Find("finishButton").GetComponent<Button>();
            Blanks(ui.prefabBuyCoin.AddComponent<BuyCoinPanel>(), 3, "coinTexts", "moneyTexts");
            Blanks(ui.prefabShop.AddComponent<SingleShop>(), 2, "skinSprites", "propSprites", "popBoxSprites");
        }
        return globalPrefab;
    }

    /// <summary>Serialized arrays a prefab's script holds: blank placeholders of that length.</summary>
    static void Blanks(Component c, int length, params string[] fields)
    {
        foreach (string name in fields)
        {
            FieldInfo field = c.GetType().GetField(name);
            Array array = Array.CreateInstance(field.FieldType.GetElementType(), length);
            for (int i = 0; i < length; i++)
            {
                array.SetValue(Resources.Load(name + i, field.FieldType.GetElementType()), i);
            }
            field.SetValue(c, array);
        }
    }

    /// <summary>
    /// The Resources prefab "FlopPanel": five cards of each kind under one parent, and their effects,
    /// each a frame animation.
    /// </summary>
    static void FlopPrefab()
    {
        GameObject flop = Resources.Load("FlopPanel", typeof(GameObject)) as GameObject;
        FlopPanel panel = flop.GetComponent<FlopPanel>();
        foreach (string name in new[] { "coins", "hearts", "coinEffects", "heartEffects" })
        {
            Transform[] items = new Transform[5];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = flop.transform.Find(name + "/" + i);
                Blanks(items[i].GetComponent<ImageAnimation>(), 2, "sprites");
                Blanks(items[i].Find("effect").GetComponent<ImageAnimation>(), 2, "sprites");
            }
            typeof(FlopPanel).GetField(name).SetValue(panel, items);
        }
    }

    /// <summary>
    /// Whether a player can press the button whose OnClick calls the handler, as the prefabs wire
    /// them: the script's field named WORDButton whose word the handler's name holds (watchButton
    /// calls OnWatchVideo), or the child of the script's object named X or XButton for a handler OnX
    /// (noADButton calls OnNoAD). A hidden, disabled or non-interactable button takes no press.
    /// </summary>
    public static bool CanClick(MonoBehaviour script, string handler)
    {
        string x = handler.StartsWith("On") ? handler.Substring(2) : handler;
        foreach (Transform child in script.transform)
        {
            if (string.Equals(child.name, x, StringComparison.OrdinalIgnoreCase) || string.Equals(child.name, x + "Button", StringComparison.OrdinalIgnoreCase))
            {
                return CanPress(child.gameObject);
            }
        }
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            string word = field.Name.EndsWith("Button") ? field.Name.Substring(0, field.Name.Length - "Button".Length) : "";
            object value = field.GetValue(script);
            GameObject go = value is Component c ? c.gameObject : value as GameObject;
            if (word.Length > 0 && go != null && handler.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return CanPress(go);
            }
        }
        return true;
    }

    /// <summary>Whether the object shows and its buttons take a press.</summary>
    public static bool CanPress(GameObject go)
    {
        Button[] buttons = go.GetComponentsInChildren<Button>(true);
        return go.activeSelf && Array.TrueForAll(buttons, b => b.enabled && b.interactable);
    }

    /// <summary>Makes the roots of a scene with their scripts; the engine wakes them.</summary>
    public static void Build(string sceneName)
    {
        Entry[] entries = Scenes.Find(s => s.Key == sceneName).Value;
        foreach (Entry e in entries)
        {
            string[] parts = e.path.Split('/');
            GameObject go;
            if (parts.Length == 1)
            {
                go = EngineHost.CreateSceneRoot(e.path, e.scripts);
            }
            else
            {
                GameObject root = GameObject.Find(parts[0]);
                go = root.transform.Find(e.path.Substring(parts[0].Length + 1)).gameObject;
                foreach (Type t in e.scripts)
                {
                    if (!Array.Exists(go.GetComponents<Component>(), c => c.GetType() == t))
                    {
                        go.AddComponent(t);
                    }
                }
            }
            if (e.tag != null)
            {
                go.tag = e.tag;
            }
            foreach (SaInit init in go.GetComponents<SaInit>())
            {
                init.prefabGlobal = GlobalPrefab();
            }
            foreach (KeyValuePair<string, int> a in e.arrays)
            {
                FieldInfo field = FieldOf(go, a.Key, out Component c);
                Blanks(c, a.Value, field.Name);
            }
            foreach (KeyValuePair<string, object> v in e.values)
            {
                FieldInfo field = FieldOf(go, v.Key, out Component c);
                field.SetValue(c, v.Value);
            }
            foreach (KeyValuePair<string, string> v in e.children)
            {
                FieldInfo field = FieldOf(go, v.Key, out Component c);
                GameObject child = go.transform.Find(v.Value).gameObject;
                field.SetValue(c, field.FieldType == typeof(GameObject) ? child : child.AddComponent(field.FieldType));
            }
            if (e.hidden)
            {
                go.SetActive(false);
            }
        }
    }

    static FieldInfo FieldOf(GameObject go, string key, out Component component)
    {
        string[] parts = key.Split('.');
        component = null;
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c.GetType().Name == parts[0])
            {
                component = c;
            }
        }
        return component.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
