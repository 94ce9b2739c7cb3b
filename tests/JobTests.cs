/*
 * Plays the game through the host one job at a time: each test calls Play to start a scene, drives
 * it with Do commands such as press, key, wait, point and click, then reads labels, animator
 * values, camera transforms and playing clips. Calling Play a second time starts a fresh run, so
 * one test can check two separate paths. The timing checks rest on the wait lengths given to Do,
 * and the game scene starts with 190 borks.
 */
using System.Linq;
using RTS_Cam;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the game, played through the host.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void MainMenuStartsTheGameOrQuits()
    {
        // Scene 0 is the main menu; a second Play is needed for the Quit path because Start has
        // already left the menu.
        Play(0);
        Do("press Start");
        Assert.Equal("190", Text("Borks"));

        Play(0);
        Do("press Quit");
        Assert.True(Host.quit);
    }

    [Fact]
    public void EscapePausesAndResumesAndQuitGoesToTheMenu()
    {
        Play();
        // Escape toggles between the pause panel and the game GUI, and the Resume button hides the
        // panel just as a second Escape does.
        Do("key Escape");
        Assert.True(Shown("PausePanel"));
        Assert.False(Shown("GameGUI"));
        Do("key Escape");
        Assert.False(Shown("PausePanel"));
        Assert.True(Shown("GameGUI"));
        Do("key Escape", "press Resume");
        Assert.False(Shown("PausePanel"));
        Assert.True(Shown("GameGUI"));
        Do("key Escape", "press Quit");
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void DemoButtonsSetThePitchAndKeepYawAndRoll()
    {
        // Scene 2 has buttons that set only the pitch; a yaw of 30 and a roll of 5 must survive
        // each press.
        Play(2);
        Do("press 45");
        Assert.Equal(new Vector3(45, 30, 5), Camera.main.transform.eulerAngles);
        Do("press 90");
        Assert.Equal(new Vector3(90, 30, 5), Camera.main.transform.eulerAngles);
    }

    [Fact]
    public void GameStartsWithTheFirstDogUnlockedOnly()
    {
        Play();
        Assert.Equal("190", Text("Borks"));
        Assert.Equal("0/58", Text("Exp"));
        // Three dog buttons and three prop buttons exist, but only the first dog is pressable at
        // the start; locked dogs get a gray quality frame.
        var dogs = All("DogButton(Clone)");
        Assert.Equal(new[] { true, false, false }, dogs.Select(b => b.GetComponent<Button>().interactable));
        Assert.Equal("20", Text(dogs[0], "Price"));
        Assert.True(Child(dogs[0], "Normal").activeSelf);
        Assert.False(Child(dogs[0], "Cool").activeSelf);
        Assert.Equal(Color.gray, Child(dogs[1], "QualityFrame").GetComponent<Image>().color);
        Assert.Equal(3, All("PropButton(Clone)").Length);
        Assert.Empty(Pressable("PropButton(Clone)"));
    }

    [Fact]
    public void AnExhibitOpensTheShopForItselfAndCloseHidesIt()
    {
        Play();
        Do("press Open");
        Assert.True(Shown("AdditionsPanel"));
        Do("press Close");
        Assert.False(Shown("AdditionsPanel"));

        // Unlock takes the 200 borks that Test adds, and "Open 2" opens the second exhibit's shop,
        // so the dog goes there (capacity 4) and Exhibit1 stays at 0/3.
        Do("press Test", "press Unlock", "press Open 2", "press DogButton(Clone)");
        Assert.Equal("Dogs: 1/4", Text(Host.Find("Exhibit2"), "DogsCount"));
        Assert.Equal("Dogs: 0/3", Text(Host.Find("Exhibit1"), "DogsCount"));
    }

    [Fact]
    public void BuyingADogPaysPlacesItAndRaisesItsPrice()
    {
        Play();
        // 190 minus the price of 20 gives 170, and the price shown then rises to 25.
        Do("press Open", "press DogButton(Clone)");
        Assert.Equal("170", Text("Borks"));
        Assert.Equal("Dogs: 1/3", Text(Host.Find("Exhibit1"), "DogsCount"));
        Assert.NotNull(Child(Host.Find("Exhibit1"), "Shiba(Clone)"));
        Assert.Equal("25", Text(All("DogButton(Clone)")[0], "Price"));
        Assert.Contains(Playing(), clip => clip == "bark" || clip == "woof");
    }

    [Fact]
    public void BuyingAPropPaysPlacesItOnASpawnPointAndRaisesEveryPropPrice()
    {
        Play();
        // Test raises borks to 390, and the snootbox unlocks props without spending, so the
        // expected balance is 390 minus the first prop's price.
        Do("press Test");
        OpenSnootbox();
        Do("press Open");
        var unlocked = Pressable("PropButton(Clone)");
        var prices = unlocked.Select(b => int.Parse(Text(b, "Price"))).ToArray();
        var points = Child(Host.Find("Exhibit1"), "SpawnPoints").transform;
        var spots = Enumerable.Range(0, 3).Select(i => points.GetChild(i).position).ToArray();

        Do("press PropButton(Clone)");
        Assert.Equal((390 - prices[0]).ToString(), Text("Borks"));
        Assert.Equal("Props: 1/3", Text(Host.Find("Exhibit1"), "PropsCount"));
        // The prop takes one of the three spawn points, which is then no longer a child of
        // SpawnPoints, leaving 2.
        Assert.Equal(2, points.childCount);
        var prop = Host.Find("Exhibit1").GetComponent<Exhibit>().props.Single();
        Assert.Contains(prop.transform.position, spots);
        // Every unlocked prop price rises, not only the price of the one bought.
        Assert.All(unlocked.Zip(prices), p => Assert.True(int.Parse(Text(p.First, "Price")) > p.Second));
    }

    [Fact]
    public void AnExhibitIsUnlockedOnlyWhenPaid()
    {
        Play();
        // With 190 borks the unlock is refused and only the button sound plays; after Test gives
        // 390, paying leaves 190 again, so unlocking costs 200.
        Do("press Unlock");
        Assert.Equal("190", Text("Borks"));
        Assert.False(Shown("Exhibit2"));
        Assert.Contains("button", Playing());

        Do("press Test", "press Unlock");
        Assert.Equal("190", Text("Borks"));
        Assert.True(Shown("Exhibit2"));
        Assert.False(Shown("Unlock"));
    }

    [Fact]
    public void ADogLosesHappinessWalksItsFloorAndAsksForPetting()
    {
        Play();
        // After 0.9 s the happiness bar is near half, and the animator's Happiness float holds the
        // same value.
        Do("press Open", "press DogButton(Clone)", "wait 0.9");
        var dog = Host.Find("Shiba(Clone)");
        var fill = Get<Image>("HappinessBar").fillAmount;
        Assert.InRange(fill, 0.49f, 0.51f);
        Assert.Equal(fill, dog.GetComponent<Animator>().GetFloat("Happiness"));
        Assert.Contains("Movement Speed", dog.GetComponent<Animator>().parameters.Keys);

        // By 2 s in, the happiness display gives way to the Pet prompt, and the dog has walked off
        // the origin but stays within 5 units on x and z.
        Do("wait 1.1");
        Assert.False(Shown("Happiness"));
        Assert.True(Shown("Pet"));
        Assert.NotEqual(Vector3.zero, dog.transform.position);
        Assert.InRange(dog.transform.position.x, -5, 5);
        Assert.InRange(dog.transform.position.z, -5, 5);
    }

    [Fact]
    public void PettingPaysRefillsAndSpeedsTheDogUp()
    {
        Play();
        // After buying the dog, 170 borks are left; petting adds 2 to give 172.
        Do("press Open", "press DogButton(Clone)", "wait 2", "press Pet");
        Assert.True(Shown("PetAnimation"));
        Assert.False(Shown("Pet"));

        Do("wait 0.7");
        Assert.Equal("172", Text("Borks"));
        Assert.Equal("2", Text("BorksGainText"));
        Assert.Equal("Borks Gain", Get<Animator>("BorksGain").state);
        Assert.True(Shown("Happiness"));
        // Petting raises the agent speed to 5.5, and it drops back to 3.5 after another 1.5 s.
        Assert.Equal(5.5f, Get<NavMeshAgent>("Shiba(Clone)").speed, 3);
        Do("wait 1.5");
        Assert.Equal(3.5f, Get<NavMeshAgent>("Shiba(Clone)").speed, 3);
    }

    [Fact]
    public void GainsCountAsExperienceAndTheThresholdGrantsASnootbox()
    {
        Play();
        var game = GameHandler.instance;
        // The first threshold is 58; a loss of 50 leaves experience unchanged, so only gains
        // count.
        game.ModifyBorks(57);
        Assert.Equal("57/58", Text("Exp"));
        game.ModifyBorks(-50);
        Assert.Equal("57/58", Text("Exp"));
        Assert.False(Shown("Snootbox"));

        // 57 + 3 = 60 crosses 58, the surplus 2 carries over, the next threshold is 103, and a
        // snootbox appears.
        game.ModifyBorks(3);
        Assert.Equal("2/103", Text("Exp"));
        Assert.True(Shown("Snootbox"));
        game.ModifyBorks(1);
        Assert.Equal("3/103", Text("Exp"));
    }

    [Fact]
    public void ASnootboxRewardsUnlocksAndOpens()
    {
        Play();
        // Opening a snootbox hides the game GUI and the GUI camera, swaps the post-processing
        // profile and grants one dog and two distinct props, each unlocking a button.
        Do("press Test", "press Snootbox");
        Assert.False(Shown("Snootbox"));
        Assert.False(Shown("GameGUI"));
        Assert.False(Shown("GUICamera"));
        Assert.Equal("Snootbox", Get<PostProcessVolume>("PostProcessVolume").profile.name);
        Assert.Equal("Enter", Get<Animator>("ChestAnimator").state);
        Assert.Contains(Text(Host.Find("DogCard"), "Name"), new[] { "Pug", "Husky" });
        Assert.NotEqual(Text(Host.Find("PropCard1"), "Name"), Text(Host.Find("PropCard2"), "Name"));
        Assert.Equal(2, All("DogButton(Clone)").Count(g => g.GetComponent<Button>().interactable));
        Assert.Equal(2, All("PropButton(Clone)").Count(g => g.GetComponent<Button>().interactable));

        Do("press Chest");
        Assert.Equal("Open", Get<Animator>("ChestAnimator").state);
        Assert.False(Shown("OpenedChest"));
        // After 1.2 s the chest has opened, the default profile and GUI camera are back and the
        // opening clip plays; Continue then closes the reward screen.
        Do("wait 1.2");
        Assert.True(Shown("OpenedChest"));
        Assert.False(Shown("Chest"));
        Assert.Equal("Default", Get<PostProcessVolume>("PostProcessVolume").profile.name);
        Assert.True(Shown("GUICamera"));
        Assert.Contains("opening", Playing());

        Do("press Continue");
        Assert.True(Shown("GameGUI"));
        Assert.False(Shown("RewardScreen"));
    }

    [Fact]
    public void TheTestButtonGives200Borks()
    {
        Play();
        Do("press Test");
        Assert.Equal("390", Text("Borks"));
    }

    [Fact]
    public void PointingAtAnExhibitHighlightsIt()
    {
        Play();
        // Pointing at an exhibit drives its Highlight float near 1 within 0.5 s; pointing at
        // nothing brings it back near 0.
        Do("point Exhibit1", "wait 0.5");
        Assert.InRange(Get<Animator>("Exhibit1").GetFloat("Highlight"), 0.9f, 1);
        Do("point", "wait 0.5");
        Assert.InRange(Get<Animator>("Exhibit1").GetFloat("Highlight"), 0, 0.1f);
    }

    [Fact]
    public void ClickingADogMakesTheCameraFollowIt()
    {
        Play();
        // The first click on the dog starts following, and a click on empty space leaves it going,
        // so after 1 s the camera sits at the dog plus followOffset.
        Do("press Open", "press DogButton(Clone)", "point Shiba(Clone)", "click", "point", "click", "wait 1");
        var camera = Camera.main.transform;
        var dog = Host.Find("Shiba(Clone)").transform;
        Assert.Equal(dog.position + Camera.main.GetComponent<RTS_Camera>().followOffset, camera.position);

        // Clicking the floor stops following, so the camera stays still while the dog keeps
        // moving.
        Do("point Floor", "click");
        var stopped = camera.position;
        Do("wait 1");
        Assert.Equal(stopped, camera.position);
    }

    [Fact]
    public void AButtonSoundPlaysWithARandomPitch()
    {
        Play();
        Do("press Open");
        // Only one source is playing after the Open press, and its pitch is varied within 0.85 to
        // 1.15.
        var source = Host.Find("SoundHandler").GetComponents<AudioSource>().Single(s => s.isPlaying);
        Assert.Equal("button", source.clip.name);
        Assert.InRange(source.pitch, 0.85f, 1.15f);
    }
}
