/*
 * Plays the title and main scenes through scripted input and time and checks what the player sees
 * and holds afterwards. Load resets the shared pacing flag and held keys, registers the scenes and
 * steps one frame. Each test then drives Do commands (hold, press, click, rclick, select, wait)
 * and checks scene objects, text and manager or player state. Parallel runs are turned off because
 * every test reads the same statics, such as mainMgr.instance, paced, Input.held and
 * SceneManager.current.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene as host/ does and plays it through host/'s commands; paced only where
// a Task.Delay is on the path.
public class JobTests
{
    /// <summary>
    /// Re-read on every access, so after a Load it follows whatever mainMgr.instance holds then.
    /// </summary>
    static mainMgr Mgr => mainMgr.instance;
    static playerC Player => mainMgr.instance.player;
    /// <summary>
    /// Tests treat a null result as the object being hidden or gone.
    /// </summary>
    static GameObject Shown(string path) => GameObject.Find(path);
    /// <summary>
    /// Throws on a missing object, because GetComponent is then called on null.
    /// </summary>
    static string TextOf(string path) => Shown(path).GetComponent<Text>().text;
    static itemC Bag(string name) => Mgr.bagG.Find(name).GetComponent<itemC>();

    /// <summary>
    /// Clearing paced and held keys first keeps one test's input and pacing from leaking into the
    /// next; the single Frame after LoadScene lets the scene run once before anything is looked up.
    /// </summary>
    static void Load(string scene)
    {
        paced = false;
        Input.held.Clear();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Walks 1.5 s right to the store and waits 0.6 s after E, just past the 0.5 s opening delay
    /// checked further down.
    /// </summary>
    static void OpenStore()
    {
        Load("main");
        Do("hold RightArrow 1.5");
        Do("press E");
        Do("wait 0.6");
    }

    [Fact]
    public void StartButtonShowsBlackPanelThenLoadsMainAfterTwoSeconds()
    {
        Load("title");
        Do("click startBtn");
        Assert.NotNull(Shown("blackPanel"));
        // Checks at 1.9 s and again at 2.1 s, bracketing a two-second delay before main loads.
        Do("wait 1.9");
        Assert.Equal("title", SceneManager.current);
        Do("wait 0.2");
        Assert.Equal("main", SceneManager.current);
        Assert.NotNull(Shown("player"));
    }

    [Fact]
    public void LanguageDropdownSetsJpOrEnAndIgnoresOtherIndexes()
    {
        Load("title");
        Do("select language 1");
        Assert.Equal("EN", LeanLocalization.CurrentLanguage);
        Do("select language 0");
        Assert.Equal("JP", LeanLocalization.CurrentLanguage);
        // Index 2 is neither 0 (JP) nor 1 (EN), so the language stays JP.
        Do("select language 2");
        Assert.Equal("JP", LeanLocalization.CurrentLanguage);
    }

    [Fact]
    public void TitleBackgroundScrollsEachStep()
    {
        Load("title");
        Material material = Shown("background").GetComponent<Image>().material;
        float before = material.mainTextureOffset.x;
        Do("wait 1");
        // Expects 60 steps of 0.001 in one second, so 0.06 added to the offset, to four decimal
        // places.
        Assert.Equal(before + 60 * 0.001f, material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void ArrowsWalkAndTurnShiftRunsAndReleaseStops()
    {
        Load("main");
        Do("hold RightArrow 1.5");
        // Walking 1.5 s to x 3 is 2 units/s; a scale of -1 means the player faces right.
        Assert.Equal(3, Player.transform.position.x, 0.05);
        Assert.Equal(-1, Player.transform.localScale.x);
        Do("hold LeftArrow LeftShift 0.5");
        // Going from 3 to 1 in 0.5 s is 4 units/s, so shift doubles the walking speed and the
        // scale turns back to 1.
        Assert.Equal(1, Player.transform.position.x, 0.05);
        Assert.Equal(1, Player.transform.localScale.x);
        Do("wait 1");
        Assert.Equal(1, Player.transform.position.x, 0.05);
    }

    [Fact]
    public void HpDrainsIntoTheSliderAndAtZeroGameOverLoadsTitle()
    {
        Load("main");
        Do("wait 1");
        // After one second hp has dropped by hpVec from 100, so hpVec is the drain per second.
        Assert.Equal(100 - Player.hpVec, Player.hp, 2);
        Player.hp = 42;
        Do("wait 0.1");
        Assert.Equal(0.4f, Shown("hp").GetComponent<Slider>().value);

        // This small an hp reaches zero within the next 0.1 s; game over then keeps main for over
        // 2.5 s and has loaded title by 3.7 s.
        Player.hp = 0.001f;
        paced = true;
        Do("wait 0.1");
        Assert.NotNull(Shown("GameOverObj"));
        Do("wait 2.5");
        Assert.Equal("main", SceneManager.current);
        Do("wait 1.2");
        Assert.Equal("title", SceneManager.current);
    }

    [Fact]
    public void DoorSwitchesAreaAndMovesPlayerBehindBlackPanel()
    {
        Load("main");
        // Running 3 s at 4 units/s reaches the door near x 12.
        Do("hold RightArrow LeftShift 3");
        Assert.NotNull(Shown("EkeyObj"));
        paced = true;
        Do("press E");
        Assert.NotNull(Shown("blackPanel"));
        Assert.NotNull(Shown("home"));
        Assert.Null(Shown("street"));
        // The jump to x 50 in the home area happens at once, while the black panel still covers
        // it, and the panel is gone by 1.5 s.
        Assert.Equal(50, Player.transform.position.x);
        Do("wait 1.5");
        Assert.Null(Shown("blackPanel"));
    }

    [Fact]
    public void OfficeDoorWorksOnlyOnDaySeven()
    {
        Load("main");
        // Running 3.75 s ends near x 15 at the office door, where E does nothing before day 7.
        Do("hold RightArrow LeftShift 3.75");
        Assert.Null(Shown("EkeyObj"));
        Do("press E");
        Assert.NotNull(Shown("street"));

        Mgr.Day = 7;
        // Stepping 2 units away and back re-enters the door so the prompt checks the new day.
        Do("hold LeftArrow 1");
        Do("hold RightArrow 1");
        Assert.NotNull(Shown("EkeyObj"));
        paced = true;
        Do("press E");
        Assert.NotNull(Shown("office"));
        Assert.Equal(80, Player.transform.position.x);
        Do("wait 1.5");
    }

    [Fact]
    public void SleepStartsNextDayAndDaySevenEndsTheWeek()
    {
        Load("main");
        Do("hold RightArrow LeftShift 3");
        paced = true;
        Do("press E");
        Do("wait 1.5");
        paced = false;
        // Walks 3 units from x 50 to the bed, where E shows the sleep button and hides the E
        // prompt.
        Do("hold RightArrow 1.5");
        Do("press E");
        Assert.NotNull(Shown("sleep"));
        Assert.Null(Shown("EkeyObj"));

        // Setting PartTimeNum to 0 shows that sleeping refills it to 3, along with moving to day 2
        // and setting hp to 20.
        Mgr.PartTimeNum = 0;
        Do("click sleep");
        Assert.Equal(2, Mgr.Day);
        Assert.Equal(3, Mgr.PartTimeNum);
        Assert.Equal(20, Player.hp, 1);
        Assert.NotNull(Shown("blackPanel"));
        Do("wait 1");
        Assert.Equal("Day 2", TextOf("DayText"));
        Do("wait 2");
        Assert.Null(Shown("DayText"));
        Assert.Null(Shown("blackPanel"));

        // Sleeping on day 7 shows GameEndPanel instead of a new day and reaches title after about
        // 13 s in total.
        Mgr.Day = 7;
        Do("click sleep");
        Do("wait 3");
        Assert.NotNull(Shown("GameEndPanel"));
        Do("wait 9.9");
        Assert.Equal("main", SceneManager.current);
        Do("wait 0.2");
        Assert.Equal("title", SceneManager.current);
    }

    [Fact]
    public void StoreOpensHalfASecondAfterEAndClosesOnLeaving()
    {
        Load("main");
        Do("hold RightArrow 1.5");
        Do("press E");
        // Checks at 0.45 s and 0.55 s, bracketing the 0.5 s store delay.
        Do("wait 0.45");
        Assert.Null(Shown("storeG"));
        Do("wait 0.1");
        Assert.NotNull(Shown("storeG"));
        Assert.Null(Shown("EkeyObj"));
        Do("hold RightArrow 1");
        Assert.Null(Shown("storeG"));
    }

    [Fact]
    public void BuyingPaysIntoTheBagUnlessTooPoorFullOrAFifthKind()
    {
        OpenStore();
        // Four clicks but 3 in the bag and 150 coins left: the fourth bread is refused unpaid
        // because the slot is full.
        for (int i = 0; i < 4; i++) Do("click storeG/bread");
        Assert.Equal(150, Player.coin);
        Assert.Equal("3", TextOf("bagG/bread/bag/num"));

        // 10 coins are too few for milk, so nothing is charged and no slot appears.
        Player.coin = 10;
        Do("click storeG/milk");
        Assert.Equal(10, Player.coin);
        Assert.Null(Shown("bagG/milk"));

        Player.coin = 1000;
        // With bread, sausage, milk and onigiri filling four kinds, bento is refused; the second
        // sausage stacks, and the coins drop by 80+60+100+80 to 680.
        foreach (string food in new[] { "sausage", "milk", "onigiri", "bento", "sausage" }) Do("click storeG/" + food);
        Assert.Null(Shown("bagG/bento"));
        Assert.Equal(2, Bag("sausage").num);
        Assert.Equal(1000 - 80 - 60 - 100 - 80, Player.coin);
    }

    [Fact]
    public void RightClickEatsABagItemAndTheLastHidesItsSlot()
    {
        OpenStore();
        Do("click storeG/bread");
        Do("click storeG/bread");
        Player.hp = 50;
        // A left click leaves the count at 2; only a right click eats, adding 10 hp each time.
        Do("click bagG/bread");
        Assert.Equal(2, Bag("bread").num);
        Do("rclick bagG/bread");
        Assert.Equal(1, Bag("bread").num);
        Assert.Equal(60, Player.hp, 1);
        Do("rclick bagG/bread");
        Assert.Equal(70, Player.hp, 1);
        Assert.Null(Shown("bagG/bread"));
        Assert.Null(Shown("useText"));
    }

    [Fact]
    public void WorkPromptShowsOnlyWhileShiftsRemain()
    {
        Load("main");
        // Walking 3 s reaches x 6 at the workplace; one more second leaves it, and coming back
        // with no shifts left shows nothing.
        Do("hold RightArrow 3");
        Assert.NotNull(Shown("work"));
        Do("hold RightArrow 1");
        Assert.Null(Shown("work"));
        Mgr.PartTimeNum = 0;
        Do("hold LeftArrow 1");
        Assert.Null(Shown("work"));
    }

    /// <summary>
    /// Only active children count, read in sibling order, which is the order the serve has to
    /// match.
    /// </summary>
    static List<string> Order() =>
        foodmakingMgr.instance.indentT.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToList();

    static void Serve(IEnumerable<string> items)
    {
        // Drops the first two characters of each order name, so "o_bread" clicks the m_bread
        // button.
        foreach (string item in items) Do("click m_" + item.Substring(2));
        Do("click serve");
        Do("wait 0.5");
    }

    // Starts a shift at the workplace, serves orders until its time is up, then one more.
    static void PlayShift(int completes)
    {
        Do("click work");
        // Covers the 0.5 s before the countdown plus four one-second steps of 3, 2, 1, GO!.
        Do("wait 4.5");
        float start = Time.time;
        // Serves completes-1 orders in time, then runs unpaced to 90.1 s after the start before
        // serving the last one, which still counts, as the next test shows.
        for (int i = 1; i < completes; i++) Serve(Order());
        Engine.Run(start + 90.1f - Time.time, false);
        Serve(Order());
        Do("wait 1.1");
    }

    [Fact]
    public void ShiftCountsDownTakesOrdersAndPaysTwoHundredEach()
    {
        Load("main");
        Do("hold RightArrow 3");
        Do("click work");
        // Clicking work uses one of the three shifts and hides the world.
        Assert.Equal(2, Mgr.PartTimeNum);
        Assert.Null(Shown("world"));
        Do("wait 0.5");
        foreach (string count in new[] { "3", "2", "1", "GO!" })
        {
            Assert.Equal(count, TextOf("before"));
            Do("wait 1");
        }
        Assert.Null(Shown("before"));
        float start = Time.time;
        foodmakingMgr fm = foodmakingMgr.instance;

        // An inactive item between the shown ones is not part of the order.
        fm.indentT.Cast<Transform>().First(t => !t.gameObject.activeSelf).SetSiblingIndex(1);
        Serve(Order());
        Assert.Equal(1, fm.complete);
        // Serving bread alone is a fail, and so is serving the right items in reverse order.
        Do("click m_bread");
        Assert.Equal("o_bread", fm.finishIndentT.GetChild(0).name);
        Do("click serve");
        Do("wait 0.5");
        Assert.Equal(1, fm.fail);
        Serve(Order().AsEnumerable().Reverse());
        Assert.Equal(2, fm.fail);

        // Timer still runs at 89.5 s and reads 00:00:00 by 90.5 s.
        Engine.Run(start + 89.5f - Time.time, false);
        Assert.NotEqual("00:00:00", TextOf("countdown"));
        Do("wait 1");
        Assert.Equal("00:00:00", TextOf("countdown"));
        // This order, served after the clock hit zero, still counts: 2 completes earn 2 × 200 =
        // 400, rated C, added to the coins for 700.
        Serve(Order());
        Do("wait 2");
        Assert.Equal("2", TextOf("complete"));
        Assert.Equal("C", TextOf("rate"));
        Assert.Equal("400", TextOf("earned"));
        Assert.Equal(700, Player.coin);

        Do("click over");
        Do("wait 1.1");
        Assert.NotNull(Shown("world"));
        Assert.Null(Shown("foodmaking"));
    }

    [Fact]
    public void ShiftRatesFifteenOrdersAEightB()
    {
        Load("main");
        Do("hold RightArrow 3");
        // Eight completes rate B; after closing, a second shift with fifteen rates A.
        PlayShift(8);
        Assert.Equal("B", TextOf("rate"));
        Do("wait 3");
        Do("click over");
        Do("wait 1.1");
        PlayShift(15);
        Assert.Equal("A", TextOf("rate"));
    }

    [Fact]
    public void TrialC2DoesNothingOnEntering()
    {
        Load("main");
        // Running 2.25 s ends near x 9 at c2, where nothing opens, gets selected or animates.
        Do("hold RightArrow LeftShift 2.25");
        Assert.Null(Shown("CanvasC"));
        Assert.Null(Mgr.nowSelectObj);
        Assert.Null(Shown("c2").GetComponent<Animator>().state);
    }

    [Fact]
    public void ModeOnePedestrianWalksBothWays()
    {
        Load("main");
        GameObject walker = Shown("walker");
        Animator animator = walker.GetComponent<Animator>();
        bool left = false, right = false, slid = false;
        // Runs 200 seconds of frames, recording movement only against the walk animation, so any
        // move while not walking counts as sliding.
        for (int i = 0; i < 200 * Engine.FrameRate; i++)
        {
            float x = walker.transform.position.x;
            bool walking = animator.state == "walk";
            Engine.Frame();
            left |= walking && walker.transform.position.x < x;
            right |= walking && walker.transform.position.x > x;
            slid |= !walking && walker.transform.position.x != x;
        }
        Assert.True(left && right);
        Assert.False(slid);
    }

    [Fact]
    public void ModeTwoRestsAtADestinationAndWithoutOneWanders()
    {
        Load("main");
        pedestrianAI shopper = Shown("shopper").GetComponent<pedestrianAI>();
        // Runs up to 10 s, stopping once the shopper hides on reaching a destination.
        for (int i = 0; i < 10 * Engine.FrameRate && shopper.gameObject.activeSelf; i++) Engine.Frame();
        Assert.False(shopper.gameObject.activeSelf);
        // Single throws unless exactly one destination lies within 0.1 of where the shopper
        // stopped.
        Transform reached = shopper.dstPointList.Single(t => Mathf.Abs(t.position.x - shopper.transform.position.x) <= 0.1f);
        shopper.dstPointList.Remove(reached);
        paced = true;
        // Still hidden at 2.7 s and moving again by 5.7 s, now wandering with no destinations
        // left.
        Do("wait 2.7");
        Assert.False(shopper.gameObject.activeSelf);
        Do("wait 3");
        Assert.True(shopper.gameObject.activeSelf);
        Assert.NotEqual(0, shopper.GetComponent<Rigidbody2D>().velocity.x);

        paced = false;
        Mgr.Day = 7;
        Do("hold RightArrow LeftShift 3.75");
        paced = true;
        Do("press E");
        // On day 7 the office lounge's first worker appears by 5.7 s in mode "1" and is off x 83
        // after 60 s.
        pedestrianAI worker = Shown("lounge").GetComponent<LoungeMgr>().obj[0];
        Assert.False(worker.gameObject.activeSelf);
        Do("wait 5.7");
        Assert.True(worker.gameObject.activeSelf);
        Assert.Equal("1", worker.mode);
        Engine.Run(60, false);
        Assert.NotEqual(83, worker.transform.position.x);

        // A step wider than the stopping window passes the destination, and still rests there.
        Load("main");
        pedestrianAI fast = Shown("shopper").GetComponent<pedestrianAI>();
        fast.gameObject.SetActive(false);
        // At 12 units/s a step is wider than the 0.1 window used above.
        fast.moveSpd = 12;
        fast.transform.position = new Vector3(5.1f, 0);
        fast.gameObject.SetActive(true);
        Engine.Run(2, false);
        Assert.False(fast.gameObject.activeSelf);
    }
}
