/*
 * Builds the two scenes as object trees. Register maps each scene name to a builder, which the
 * engine runs at the end of the frame after LoadScene. Small helpers create named objects under a
 * parent at an x position, optionally inactive, and add Text, Button or Image components. Title
 * wires the start button and the language dropdown. MainScene lays out the street, home and office
 * areas, the player, the on-screen UI and the food-making shift, and links objects through plain
 * field assignments. Builders run while Engine.building is set, so SetActive sends no messages
 * here, and Awake and OnEnable come afterwards for active roots.
 */
using System.Collections.Generic;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the "title" and "main" scenes in code, as the editor's inspector would wire them. Values are
/// placeholders; x positions are listed in the README.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // This must run before the first LoadScene, because the engine looks up the name in this
        // dictionary when it builds the scene.
        SceneManager.scenes["title"] = Title;
        SceneManager.scenes["main"] = MainScene;
    }

    static GameObject Obj(string name, Transform parent, float x = 0, bool active = true)
    {
        // The constructor adds the object as a root. Setting parent moves it into that parent's
        // children, or to the end of the roots when parent is null.
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        // Only x is ever set, so overlaps between the default 1x1 colliders depend on x alone:
        // objects at 2 and 2.8 touch, but objects at 2 and 3 do not.
        g.transform.position = new Vector3(x, 0);
        // During a build, this only records the flag, so an inactive object gets no Awake until it
        // is activated later.
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text t = Obj(name, parent, 0, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        Button b = Obj(name, parent, 0, active).AddComponent<Button>();
        // A null action adds no listener, for buttons that are wired afterwards or left without a
        // handler.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        GameObject g = Obj(name, parent, 0, active);
        // The Image makes the panel a UIBehaviour object, so Screen lists it by name.
        g.AddComponent<Image>();
        return g;
    }

    static void Title()
    {
        Transform canvas = Obj("Canvas", null).transform;
        GameObject background = Panel("background", canvas);
        // Image.material starts null, so the background is given a Material of its own.
        background.GetComponent<Image>().material = new Material();
        background.AddComponent<texLoop>().spdV2 = new Vector2(0.001f, 0);
        Label("title", canvas, "A Week of Shifts");

        // The button is made without a listener because its handler belongs to the startBtn that
        // is added to the same object on the next line.
        Button start = Btn("startBtn", canvas, null);
        startBtn starter = start.gameObject.AddComponent<startBtn>();
        start.onClick.AddListener(starter.StartButton);

        GameObject language = Obj("language", canvas);
        DropdownC dropdownC = language.AddComponent<DropdownC>();
        // dropdon starts at index 0, so "select language 0" fires nothing, while "select language
        // 1" calls changeLanguage once.
        dropdownC.dropdon = language.AddComponent<Dropdown>();
        // The LeanLocalization sits on its own root object, outside the canvas.
        dropdownC.localizationMgr = Obj("localization", null).AddComponent<LeanLocalization>();
        dropdownC.dropdon.onValueChanged.AddListener(dropdownC.changeLanguage);
        Label("options", language.transform, "0 JP, 1 EN");

        // The panel starts inactive, so it stays out of Screen until something activates it.
        starter.blackPanelObj = Panel("blackPanel", canvas, false);
    }

    /// <summary>
    /// Each entry gives a food's name, price and addHP, and is used for both the store's items and
    /// the bag's hidden items. So a name like "bread" exists twice, and a path such as
    /// "storeG/bread" or "bagG/bread" tells the two apart.
    /// </summary>
    static readonly (string name, int price, int addHP)[] foods =
        { ("bread", 50, 10), ("sausage", 80, 15), ("milk", 60, 10), ("onigiri", 100, 20), ("bento", 150, 30) };

    static readonly string[] materials = { "bread", "sausage", "egg", "lettuce" };

    /// <summary>
    /// Each item is an Image panel with an itemC and two empty labels, which sit under child
    /// objects named store and bag.
    /// </summary>
    static itemC Item(string name, Transform group, int price, int addHP)
    {
        GameObject g = Panel(name, group);
        itemC item = g.AddComponent<itemC>();
        item.price = price;
        item.type = "food";
        item.addHP = addHP;
        Label("price", Obj("store", g.transform).transform, "");
        Label("num", Obj("bag", g.transform).transform, "");
        return item;
    }

    /// <summary>
    /// Makes the area root and its doors child and returns the doors; callers reach the root
    /// through parent, as with street.
    /// </summary>
    static Transform Area(string name, Transform world, bool active) => Obj("doors", Obj(name, world, 0, active).transform).transform;

    static sceneDoor Door(string name, Transform doors, float x, bool office = false)
    {
        GameObject g = Obj(name, doors, x);
        g.AddComponent<Collider2D>();
        if (office) g.AddComponent<officeDoorC>();
        sceneDoor door = g.AddComponent<sceneDoor>();
        // The office door's sceneDoor starts disabled, so it gets no frame or trigger messages
        // until something enables it.
        door.enabled = !office;
        return door;
    }

    static void Pedestrian(string name, Transform parent, float x, string mode, List<pedestrianAI> list, params Transform[] destinations)
    {
        GameObject g = Obj(name, parent, x);
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<Animator>();
        g.AddComponent<Collider2D>();
        pedestrianAI p = g.AddComponent<pedestrianAI>();
        p.moveSpd = 1.5f;
        p.mode = mode;
        p.dstPointList.AddRange(destinations);
        // list is null for street pedestrians; the lounge passes its own list so that it holds its
        // workers.
        list?.Add(p);
    }

    static void MainScene()
    {
        mainMgr mgr = Obj("mainMgr", null).AddComponent<mainMgr>();
        mgr.isTrial = true;
        // Declared here so that the work button's lambda can capture it; it is assigned further
        // down, before any click can run that lambda.
        GameObject food = null;

        // The world: street, home and office, each holding its doors two levels below its root.
        Transform world = Obj("world", null).transform;
        Transform streetDoors = Area("street", world, true), street = streetDoors.parent;
        // Home and office start inactive, so at first only street objects are shown and receive
        // messages.
        Transform homeDoors = Area("home", world, false), officeDoors = Area("office", world, false);

        ConvenienceStore store = Obj("convenienceStore", street, 3).AddComponent<ConvenienceStore>();
        store.gameObject.AddComponent<Collider2D>();
        // The store's items sit under an inactive canvas, so they stay hidden and cannot be
        // clicked until that canvas is activated.
        Transform storeG = Panel("storeG", Obj("Canvas", store.transform, 0, false).transform).transform;
        foreach (var f in foods)
        {
            itemC item = Item(f.name, storeG, f.price, f.addHP);
            // A left click on an item calls its buyThisItem, while a right click never reaches the
            // Button's onClick.
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.buyThisItem);
        }

        GameObject work = Obj("workplace", street, 6);
        work.AddComponent<Collider2D>();
        work.AddComponent<obj_work>();
        // The work button activates the food-making root, which runs Awake and OnEnable there for
        // the first time.
        Btn("work", Obj("Canvas", work.transform, 0, false).transform, () => food.SetActive(true));

        GameObject c2 = Obj("c2", street, 9);
        c2.AddComponent<Collider2D>();
        c2C c = c2.AddComponent<c2C>();
        c.animt = c2.AddComponent<Animator>();
        c.giveCoinBtn = Btn("giveCoinBtn", Obj("CanvasC", c2.transform, 0, false).transform, null);
        Transform canvasW = Obj("CanvasW", c2.transform, 0, false).transform;
        Btn("playH1", canvasW, c.btn_playH1);
        Btn("cancelW", canvasW, c.btn_cancel_w);

        Transform pointA = Obj("pointA", street, 1).transform, pointB = Obj("pointB", street, 11).transform;
        Pedestrian("walker", street, 2, "1", null);
        // The walker gets no destinations; the shopper gets pointA at x=1 and pointB at x=11.
        Pedestrian("shopper", street, 5, "2", null, pointA, pointB);

        sceneDoor homeDoor = Door("homeDoor", streetDoors, 12), officeDoor = Door("officeDoor", streetDoors, 15, true);
        // Both return doors are named streetDoor, so GameObject.Find takes the first shown one,
        // and a path like "home/doors/streetDoor" names exactly one.
        sceneDoor homeBack = Door("streetDoor", homeDoors, 50), officeBack = Door("streetDoor", officeDoors, 80);
        (homeDoor.toScene, homeBack.toScene) = (homeBack.gameObject, homeDoor.gameObject);
        (officeDoor.toScene, officeBack.toScene) = (officeBack.gameObject, officeDoor.gameObject);

        GameObject bedObj = Obj("bed", homeDoors.parent, 53);
        bedObj.AddComponent<Collider2D>();
        // The bed's sleep method handles a button under an inactive Ekey object.
        Btn("sleep", Obj("Ekey", bedObj.transform, 0, false).transform, bedObj.AddComponent<bed>().sleep);

        LoungeMgr lounge = Obj("lounge", officeDoors.parent, 83).AddComponent<LoungeMgr>();
        lounge.obj = new List<pedestrianAI>();
        // Both workers start inside the inactive office, so they receive no messages until it is
        // shown.
        Pedestrian("worker1", lounge.transform, 83, "2", lounge.obj);
        Pedestrian("worker2", lounge.transform, 86, "2", lounge.obj);

        // The player, outside the areas.
        GameObject p = Obj("player", null);
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<Animator>();
        p.AddComponent<SpriteRenderer>();
        p.AddComponent<Collider2D>();
        // The same playerC is stored in mainMgr.player, which Screen reads for x, hp and coin.
        playerC player = mgr.player = p.AddComponent<playerC>();
        player.walkSpd = 2;
        player.runSpd = 4;
        player.hpVec = 0.25f;
        player.coin = 300;

        // The screen's UI.
        Transform ui = Obj("UI", null).transform;
        player.hpUI = Obj("hp", ui).AddComponent<Slider>();
        mgr.coinText = Label("coinText", ui, "");
        mgr.bagG = Panel("bagG", ui).transform;
        mgr.storeG = storeG;
        // The bag holds one hidden item per food, built the same way as the store's items.
        foreach (var f in foods) Item(f.name, mgr.bagG, f.price, f.addHP).gameObject.SetActive(false);
        mgr.EkeyObj = Label("EkeyObj", ui, "E", false).gameObject;
        mgr.useText = Label("useText", ui, "right-click: use", false);
        mgr.DayText = Label("DayText", ui, "", false);
        mgr.GameOverObj = Label("GameOverObj", ui, "GAME OVER", false).gameObject;
        mgr.GameEndPanel = Label("GameEndPanel", ui, "THE END", false).gameObject;
        mgr.blackPanel = Panel("blackPanel", ui, false);

        // The food-making shift, outside the world, and the prefabs that its materials copy.
        food = Obj("foodmaking", null, 0, false);
        foodmakingMgr fm = food.AddComponent<foodmakingMgr>();
        fm.SceneObj = world.gameObject;
        fm.CountdownTimeSec = 90;
        fm.before_CountDownText = Label("before", food.transform, "", false);
        fm.runtime_CountdownText = Label("countdown", food.transform, "", false);
        fm.indentT = Panel("indent", food.transform).transform;
        fm.finishIndentT = Panel("finishIndent", food.transform).transform;
        Transform materialGroup = Obj("materials", food.transform).transform;
        // The prefabs root is inactive, so its panels, though active themselves, are never shown
        // or sent messages, while a copy made by Instantiate under an active parent is active.
        Transform prefabs = Obj("prefabs", null, 0, false).transform;
        // Each material gets a hidden o_ panel in the indent, an m_ panel with a foodMaterialC and
        // an image child, and a prefab o_ panel set as that component's putObj.
        foreach (string m in materials)
        {
            Panel("o_" + m, fm.indentT, false);
            GameObject button = Panel("m_" + m, materialGroup);
            button.AddComponent<foodMaterialC>().putObj = Panel("o_" + m, prefabs);
            Panel("image", button.transform);
        }
        fm.finishIndentBtn = Btn("serve", food.transform, null, false);
        // balance and its four labels start hidden, as do the serve and over buttons.
        fm.balance = Obj("balance", food.transform, 0, false);
        fm.completeText = Label("complete", fm.balance.transform, "");
        fm.failText = Label("fail", fm.balance.transform, "");
        fm.coinText = Label("earned", fm.balance.transform, "");
        fm.rateText = Label("rate", fm.balance.transform, "");
        fm.overBtn = Btn("over", food.transform, null, false);
    }
}
