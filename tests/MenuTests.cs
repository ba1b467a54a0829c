/*
 * Exercises the game's menu and level flow by loading scenes and calling managers and buttons
 * directly. Each test checks scene names, active flags, PlayerPrefs keys and Time.timeScale.
 * PlayerPrefs keys a test depends on are set before the scene is loaded or the object is built.
 * The inherited Play helpers load scenes, advance frames or seconds, move objects and find objects
 * by name. Several tests build extra objects with Scenes.Make and wire their fields by hand, then
 * let a frame pass before driving them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Menus and levels: level select, objective, pause, restart, next level, completion, dialogue,
/// tutorial, cut scenes, music and coins.
/// </summary>
public class MenuTests : Play
{
    /// <summary>
    /// Looked up again on every access, so after a second Load it gives the new scene's manager
    /// rather than the old one.
    /// </summary>
    static LevelSelectManager Select => Find<LevelSelectManager>("LevelSelect");

    [Fact]
    public void LevelSelectOpensTheButtonsThatUnlockedLevelsAllows()
    {
        PlayerPrefs.SetInt("UnlockedLevels", 4);
        Load("LevelSelect");
        // UnlockedLevels 4 opens three buttons (indices 0 to 2) and shows the lock on index 3, so
        // the stored count runs one ahead of the open buttons.
        Assert.Equal(new[] { true, true, true, false }, Select.levelBtns.Take(4).Select(b => b.gameObject.activeSelf));
        Assert.Equal(new[] { false, false, false, true }, Select.lockBtns.Take(4).Select(l => l.activeSelf));
    }

    [Fact]
    public void LevelSelectOpensNoButtonByDefaultAndAtMostNine()
    {
        Load("LevelSelect");
        // With UnlockedLevels unset, no button is open.
        Assert.DoesNotContain(Select.levelBtns, b => b.gameObject.activeSelf);
        // 15 is more than the buttons in the list, yet Assert.All over every button expects each
        // one open and no failure from the surplus.
        PlayerPrefs.SetInt("UnlockedLevels", 15);
        Load("LevelSelect");
        Assert.All(Select.levelBtns, b => Assert.True(b.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(1, "level1")]
    [InlineData(8, "MainGame")]
    [InlineData(9, "President")]
    public void ChoosingALevelSavesItAndLoadsItsSceneBehindTheLoadingBar(int level, string scene)
    {
        Load("LevelSelect");
        Select.SelectLevel(level);
        // The loading image shows and the choice is saved at once, before any scene change.
        Assert.True(Select.loadingImage.activeSelf);
        Assert.Equal(level, PlayerPrefs.GetInt("level"));
        // The two runs bracket the scene load between 1.9 and 2.1 seconds. Level 1 has its own
        // scene, 8 uses the shared MainGame scene, and 9 uses President.
        Run(1.9f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackToTheMainMenuFromLevelSelectAndFromALevel()
    {
        Load("LevelSelect");
        Select.BackToMain();
        // BackToMain switches scene within one frame, with no loading delay.
        Frames(1);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        StartLevel(2);
        Buttons.TogglePauseScreen(true);
        Buttons.LoadMenu();
        Frames(1);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // The menu's music is expected to play after returning from a level.
        Assert.True(Find<AudioSource>("SoundManager").isPlaying);
        Load("LevelSelect");
        // Choosing again after the round trip still works. Level 3 maps to MainGame after the same
        // delay as in the theory above.
        Select.SelectLevel(3);
        Run(2.1f);
        Assert.Equal("MainGame", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheObjectiveWaitsFrozenUntilOkStartsTheChosenLevel()
    {
        PlayerPrefs.SetInt("level", 3);
        Load("MainGame");
        // The text comes from the saved level 3. Time stays frozen at 0 and the game UI hidden
        // until OkPressed is called.
        Assert.Equal("Gather wood by chopping specific trees.", Find<Text>("ObjectiveText").text);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Buttons.gameUIContainer.activeSelf);
        Buttons.OkPressed();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Buttons.gameUIContainer.activeSelf);
        Assert.False(Buttons.objectiveContainer.activeSelf);
        // levels is indexed by the saved level number: only entry 3 is switched on. This level's
        // totalKillCount is 1.
        Assert.True(Manager.levels[3].activeSelf);
        Assert.False(Manager.levels[2].activeSelf);
        Assert.Equal(1, Manager.totalKillCount);
    }

    [Fact]
    public void PauseFreezesTheGameAndResumeGivesTheCameraBackHalfASecondLater()
    {
        StartLevel(2);
        Buttons.TogglePauseScreen(true);
        TPSA_PlayerCamera camera = Find<TPSA_PlayerCamera>("Main Camera");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(camera.enabled);
        Assert.True(Buttons.pauseContainer.activeSelf);
        // Pausing also disables the GameManager's AudioSource.
        Assert.False(Find<AudioSource>("GameManager").enabled);
        Buttons.TogglePauseScreen(false);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Buttons.pauseContainer.activeSelf);
        // Time is running again at once, but the camera stays off for 0.4 s and is back by 0.6 s.
        Run(0.4f);
        Assert.False(camera.enabled);
        Run(0.2f);
        Assert.True(camera.enabled);
    }

    [Fact]
    public void RestartReloadsTheLevelFromItsObjective()
    {
        StartLevel(2);
        GameObject oldManager = Obj("GameManager");
        Buttons.Restart();
        Assert.True(Buttons.loadingImage.activeSelf);
        // Two frames are enough for the reload. The old GameManager compares equal to null because
        // Unity-style equality treats destroyed objects as null even though the reference remains.
        Frames(2);
        Assert.Equal("MainGame", SceneManager.GetActiveScene().name);
        Assert.True(oldManager == null);
        Assert.True(Buttons.objectiveContainer.activeSelf);
    }

    /// <summary>
    /// Shoots the level's enemy dead with the rifle.
    /// </summary>
    static void KillTheEnemy()
    {
        PickUp("Rifle");
        Aim();
        Fire(0.5f);
    }

    [Fact]
    public void TheCheckpointShowsTheDestinationWhichCompletesTheLevelOnceEveryEnemyIsKilled()
    {
        StartLevel(4);
        GameObject checkpoint = Obj("Checkpoint");
        // Reaching the checkpoint removes it and reveals the destination.
        MoveTo(Player, checkpoint.transform.position);
        Assert.True(checkpoint == null);
        GameObject destination = Obj("Destination");
        MoveTo(Player, destination.transform.position);
        // Entering the destination with the enemy still alive does not complete the level.
        Assert.False(Manager.levelCompletePanel.activeSelf);
        // The player steps away so that, after the kill, the destination is entered anew.
        MoveTo(Player, Vector3.zero);
        KillTheEnemy();
        Assert.Equal(1, Manager.killCount);
        MoveTo(Player, destination.transform.position);
        Assert.True(Manager.levelCompletePanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Completing level 4 stores 6, two above the level index. The level-complete panel also
        // freezes time.
        Assert.Equal(6, PlayerPrefs.GetInt("UnlockedLevels"));
    }

    [Fact]
    public void CompletingAnEarlierLevelKeepsTheLevelsAlreadyUnlocked()
    {
        PlayerPrefs.SetInt("UnlockedLevels", 7);
        StartLevel(2);
        Manager.LevelComplete();
        // Completing level 2 would store 4, so the higher value 7 already saved is kept.
        Assert.Equal(7, PlayerPrefs.GetInt("UnlockedLevels"));
    }

    [Fact]
    public void NextLevelGoesBackToTheLevelSelectThreeSecondsLater()
    {
        StartLevel(0);
        Manager.LevelComplete();
        Buttons.NextLevel();
        // NextLevel restores time to 1 before loading, so the delay runs in scaled time.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Buttons.loadingImage.activeSelf);
        // StartLevel(0) plays in the level1 scene, which stays until 2.9 s. LevelSelect follows by
        // 3.1 s with the first button open, since completing level 0 unlocks it.
        Run(2.9f);
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);
        Assert.True(Select.levelBtns[0].gameObject.activeSelf);
    }

    /// <summary>
    /// A dialogue trigger in the level and its panel, wired as the editor would.
    /// </summary>
    static Conversation Dialogue(bool canComplete)
    {
        // The panel starts hidden and its Next button starts non-interactable. The typing clip is
        // 0.05 s long.
        GameObject panel = Scenes.Hidden(Scenes.Make("ConversationPanel", Obj("Canvas").transform, typeof(RectTransform), typeof(AudioSource), typeof(AnimateText), typeof(ConversationHandler)));
        AnimateText typing = panel.GetComponent<AnimateText>();
        typing.okBtn = Scenes.Ui<Button>("Next", panel.transform);
        typing.okBtn.interactable = false;
        typing.letterType = Scenes.Clip("Type", 0.05f);
        panel.GetComponent<ConversationHandler>().textPanel = Scenes.Ui<Text>("Line", panel.transform);
        // The zone sits at z = -6 with a 2 by 2 by 2 box. Conversation numbers 0 to 1 give the two
        // lines checked below.
        GameObject zone = Scenes.Make("BigApe", null, new Vector3(0f, 0f, -6f), typeof(Conversation));
        Scenes.Box(zone, new Vector3(2f, 2f, 2f), true);
        Conversation conversation = zone.GetComponent<Conversation>();
        conversation.GameUI = Buttons.gameUIContainer;
        conversation.conversationPanel = panel;
        conversation.GM = Obj("GameManager");
        conversation.startingConvNum = 0;
        conversation.endingConvNum = 1;
        conversation.canComplete = canComplete;
        // One frame passes so the new objects are running before the player is moved into the
        // zone.
        Frames(1);
        return conversation;
    }

    [Fact]
    public void DialogueTypesLetterByLetterAndItsEndCompletesTheLevel()
    {
        StartLevel(5);
        Conversation conversation = Dialogue(true);
        MoveTo(Player, conversation.transform.position);
        Text line = Find<Text>("Line");
        // Entering the zone hides the game UI and shows the panel.
        Assert.False(Buttons.gameUIContainer.activeSelf);
        Assert.True(conversation.conversationPanel.activeSelf);
        // A 0.5 s lead-in plus ten letters at 0.055 s each should have typed about 8 to 12
        // characters.
        Run(0.5f + 0.055f * 10);
        // The typed text is passed as the expected start, so the check is that the full line
        // begins with what has been typed so far.
        Assert.StartsWith(line.text, "BigApe: Good to see you kid.");
        Assert.InRange(line.text.Length, 8, 12);
        Run(2f);
        Assert.Equal("BigApe: Good to see you kid.", line.text);
        // Next becomes usable only once the whole line is shown, and pressing it disables the
        // button again while the next line types.
        Assert.True(Find<Button>("Next").interactable);
        ConversationHandler handler = conversation.conversationPanel.GetComponent<ConversationHandler>();
        handler.Next();
        Assert.False(Find<Button>("Next").interactable);
        Run(3f);
        Assert.Equal("Ape: Yeah I just escaped the prison.", line.text);
        handler.Next();
        // With canComplete true, finishing the last line restores the game UI and completes the
        // level.
        Assert.True(Buttons.gameUIContainer.activeSelf);
        Assert.True(Manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void DialogueStartsOnceAndLeavesTheLevelOpenWhenItCannotComplete()
    {
        StartLevel(5);
        Conversation conversation = Dialogue(false);
        MoveTo(Player, conversation.transform.position);
        Run(3f);
        ConversationHandler handler = conversation.conversationPanel.GetComponent<ConversationHandler>();
        handler.Next();
        MoveTo(Player, Vector3.zero);
        // Leaving and re-entering the zone must not restart the dialogue. startingConvNum stays at
        // 1, the second line.
        MoveTo(Player, conversation.transform.position);
        Assert.Equal(1, handler.startingConvNum);
        Run(3f);
        handler.Next();
        Assert.True(Buttons.gameUIContainer.activeSelf);
        // With canComplete false, the dialogue ends without completing the level.
        Assert.False(Manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void TypingInRealTimeGoesOnWhileTheGameIsFrozen()
    {
        StartLevel(2);
        // Scaled time is frozen. The true argument to DoTypeLetters must make typing advance in
        // real time for "abc" to finish within 0.2 s.
        Time.timeScale = 0f;
        Text text = Scenes.Ui<Text>("Typed", null);
        Scenes.Make("Typist", null, typeof(AnimateText)).GetComponent<AnimateText>().DoTypeLetters("abc", text, true);
        Run(0.2f);
        Assert.Equal("abc", text.text);
    }

    /// <summary>
    /// The tutorial's panel, touch hint, description and three tweened buttons.
    /// </summary>
    static CreateTutorial Tutorial()
    {
        Transform canvas = Obj("Canvas").transform;
        CreateTutorial tutorial = Scenes.Make("Tutorial", canvas, typeof(RectTransform), typeof(CreateTutorial)).GetComponent<CreateTutorial>();
        // The tutorial UI, ready button and three tweened buttons all start hidden.
        tutorial.tutorialUI = Scenes.Hidden(Scenes.Make("TutorialUI", canvas, typeof(RectTransform)));
        tutorial.touchImage = Scenes.Make("Touch", tutorial.tutorialUI.transform, typeof(RectTransform));
        tutorial.description = Scenes.Ui<Text>("Description", tutorial.tutorialUI.transform).gameObject;
        tutorial.readyBtn = Scenes.Hidden(Scenes.Make("Ready", tutorial.tutorialUI.transform, typeof(RectTransform), typeof(TweenScale)));
        tutorial.tweenScaledObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            tutorial.tweenScaledObjects[i] = Scenes.Hidden(Scenes.Make("Tween " + i, tutorial.tutorialUI.transform, typeof(RectTransform), typeof(TweenScale)));
        }
        // One frame lets the new components run before StartTutorial is called.
        Frames(1);
        return tutorial;
    }

    [Fact]
    public void TutorialShowsEachControlWithItsDescriptionThenReady()
    {
        StartLevel(0);
        CreateTutorial tutorial = Tutorial();
        tutorial.StartTutorial();
        Text description = tutorial.description.GetComponent<Text>();
        Assert.True(tutorial.tutorialUI.activeSelf);
        // After 6.3 s the touch hint is gone, and the first control's tween and description are
        // on.
        Run(5f + 1.2f + 0.1f);
        Assert.False(tutorial.touchImage.activeSelf);
        Assert.True(tutorial.tweenScaledObjects[0].GetComponent<TweenScale>().enabled);
        Assert.Equal("Press to couch the player.", description.text);
        // 7.2 s later the first tween has stopped and the next description shows, while the ready
        // button is still hidden.
        Run(7.2f);
        Assert.False(tutorial.tweenScaledObjects[0].GetComponent<TweenScale>().enabled);
        Assert.Equal("Move in the environment.", description.text);
        Assert.False(tutorial.readyBtn.activeSelf);
        // A further 14 s brings up the ready button with its tween running.
        Run(14f);
        Assert.True(tutorial.readyBtn.activeSelf);
        Assert.True(tutorial.readyBtn.GetComponent<TweenScale>().enabled);
    }

    [Fact]
    public void TutorialIsSkippedOnceDone()
    {
        StartLevel(0);
        // The flag is set after the level loads and before the tutorial is built, and
        // StartTutorial then leaves the UI hidden.
        PlayerPrefs.SetInt("TutorialDone", 1);
        CreateTutorial tutorial = Tutorial();
        tutorial.StartTutorial();
        Assert.False(tutorial.tutorialUI.activeSelf);
    }

    [Fact]
    public void CutSceneShowsTheEnemiesThenThePlayerThenStartsTheGame()
    {
        StartLevel(2);
        // The hidden enemy generator sits at (0, 0, 30), and its View child is what the camera
        // should follow first.
        GameObject generator = Scenes.Hidden(Scenes.Make("EnemyGenerator", null, new Vector3(0f, 0f, 30f)));
        Transform enemyView = Scenes.Make("View", generator.transform).transform;
        GameObject camera = Scenes.Make("CutSceneCamera", null, typeof(SmoothFollow));
        GameObject hud = Scenes.Make("HUD", null);
        GameObject joystick = Scenes.Hidden(Scenes.Make("Joystick", null));
        CutScene scene = Scenes.Make("CutScene", null, typeof(CutScene)).GetComponent<CutScene>();
        scene.enemyGenerator = generator;
        scene.player = Player;
        scene.fadeObj = Scenes.Make("Fade", null);
        scene.cutSceneCam = camera;
        scene.thingsToActive = new[] { joystick };
        scene.thingsToOff = new[] { hud };
        // By 4.1 s the HUD is off, the generator is shown, and the camera follows View.
        Run(4.1f);
        Assert.False(hud.activeSelf);
        Assert.True(generator.activeSelf);
        SmoothFollow follow = camera.GetComponent<SmoothFollow>();
        Assert.Equal(enemyView, follow.target);
        // The camera is near (0, 10, 60), 10 up and 30 further along z from View at (0, 0, 30).
        Near(new Vector3(0f, 10f, 60f), camera.transform.position);
        Run(4f);
        // By 8.1 s the camera follows the player's first child. Following stops at 9.1 s and
        // resumes by 11.1 s.
        Assert.Equal(Player.transform.GetChild(0), follow.target);
        Run(1f);
        Assert.False(follow.enabled);
        Run(2f);
        Assert.True(follow.enabled);
        Run(4.5f);
        // By 15.6 s the joystick is on and a fade copy exists. The CutScene object is destroyed by
        // 15.9 s.
        Assert.True(joystick.activeSelf);
        Assert.NotNull(Obj("Fade(Clone)"));
        Run(0.3f);
        Assert.True(scene == null);
    }

    [Theory]
    [InlineData(7, true)]
    [InlineData(6, false)]
    public void ArmyKillingCutScenePlaysOnLevelSevenOnly(int level, bool plays)
    {
        PlayerPrefs.SetInt("level", level);
        Load("MainGame");
        GameObject ape = Scenes.Make("LilApe", null, typeof(Animator));
        GameObject container = Scenes.Make("Objects", null);
        GameObject generator = Scenes.Hidden(Scenes.Make("EnemyGen", null));
        ArmyKillingCutScene scene = Scenes.Make("ArmyCutScene", null, typeof(ArmyKillingCutScene)).GetComponent<ArmyKillingCutScene>();
        scene.objContainer = container;
        scene.cutSceneObj = scene.gameObject;
        scene.lilApe = ape;
        scene.GM = Obj("GameManager");
        scene.enemyGen = generator;
        scene.playerThings = new[] { Player };
        Frames(1);
        // On level 7 the objects container is hidden and time runs. On level 6 the container stays
        // and time stays frozen for the objective.
        Assert.Equal(plays, !container.activeSelf);
        Assert.Equal(plays ? 1f : 0f, Time.timeScale);
        Run(1.1f);
        // After 1.1 s the ape's die flag is set only when the scene plays.
        Assert.Equal(plays, ape.GetComponent<Animator>().GetBool("die"));
        Run(2.5f);
        // By 3.6 s everything is back either way. The generator is on and the cut scene object
        // destroyed only when the scene played, and time is frozen at 0 in both cases.
        Assert.True(container.activeSelf && Player.activeSelf);
        Assert.Equal(plays, generator.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(plays, scene == null);
    }

    [Fact]
    public void TheHoverReachingItsSpotLetsThePlayerOutAndThePlayerCameraTakeOver()
    {
        StartLevel(2);
        GameObject player = Player;
        // The player starts hidden and the main camera starts in follow mode with its player
        // camera off, as the arrival should undo both.
        player.SetActive(false);
        GameObject camera = Obj("Main Camera");
        camera.AddComponent<SmoothFollow>();
        camera.GetComponent<TPSA_PlayerCamera>().enabled = false;
        CarSpotReached reached = Scenes.Make("CarSpot", null, new Vector3(20f, 0f, 0f), typeof(CarSpotReached)).GetComponent<CarSpotReached>();
        Scenes.Box(reached.gameObject, new Vector3(2f, 2f, 2f), true);
        reached.player = player;
        reached.fadeObj = Scenes.Make("Fade", null);
        reached.enemyGenerator = Scenes.Hidden(Scenes.Make("EnemyGenerator", null));
        reached.joystick = Scenes.Hidden(Scenes.Make("Joystick", null));
        reached.system = Scenes.Hidden(Scenes.Make("System", null));
        reached.cam = camera;
        GameObject hover = Scenes.Make("Hover", null, new Vector3(20f, 0f, 8f), typeof(Rigidbody));
        hover.tag = "Hover";
        Scenes.Box(hover, new Vector3(2f, 1f, 3f), false);
        // The Hover-tagged body moves from z = 8 to z = 1, into the spot's box at (20, 0, 0).
        MoveTo(hover, new Vector3(20f, 0f, 1f));
        Assert.False(hover.activeSelf);
        Assert.True(player.activeSelf && reached.joystick.activeSelf && reached.system.activeSelf && reached.enemyGenerator.activeSelf);
        // The player appears near (21, 0, 1), one unit along x from where the hover stopped.
        Near(new Vector3(21f, 0f, 1f), player.transform.position);
        Assert.False(camera.GetComponent<SmoothFollow>().enabled);
        Assert.True(camera.GetComponent<TPSA_PlayerCamera>().enabled);
        Run(4f);
        // The spot object is destroyed within 4 s of the arrival.
        Assert.True(reached == null);
    }

    [Fact]
    public void MenuMusicStartsAfterItsDelayAndOneCopySurvivesSceneLoads()
    {
        Load("MainMenu");
        AudioSource music = Find<AudioSource>("SoundManager");
        // The music starts between 6.4 and 6.6 s after the menu loads.
        Run(6.4f);
        Assert.False(music.isPlaying);
        Run(0.2f);
        Assert.True(music.isPlaying);
        Load("LevelSelect");
        Load("MainMenu");
        // Unity-style truth means the original source survived both scene loads.
        Assert.True(music);
        music.gameObject.SetActive(false);
        // With the surviving copy deactivated, no SoundManager is found, so reloading the menu
        // added no second copy.
        Assert.Null(Obj("SoundManager"));
    }

    [Fact]
    public void ARewardedAdAddsThirtyCoinsThatShowAndAreSaved()
    {
        PlayerPrefs.SetInt("TotalCoins", 20);
        Load("MainMenu");
        Assert.Equal("20", Find<Text>("CoinsText").text);
        Find<RewardScript>("Coins").OnRewardedComplete();
        // 20 saved coins plus 30 from the ad gives 50, both on screen and in TotalCoins.
        Assert.Equal("50", Find<Text>("CoinsText").text);
        Assert.Equal(50, PlayerPrefs.GetInt("TotalCoins"));
    }
}
