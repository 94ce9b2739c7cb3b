/*
 * Checks the price formulas, the refusals of purchases and the edge cases that the job tests rest
 * on, going through the same host and helpers as those tests. Most tests press Test and open one
 * snootbox first, so they start with 390 borks, two dogs unlocked and two of the three props
 * unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void DogPricesFollowQualityAndRiseByPrefabWhilePropCostsRiseTogether()
    {
        Play();
        Do("press Test");
        OpenSnootbox();
        // Two buys of the first dog take its price from 20 through 25 to 31.
        Do("press Open", "press DogButton(Clone)", "press DogButton(Clone)");
        var dogs = Pressable("DogButton(Clone)");
        Assert.Equal("31", Text(dogs[0], "Price"));
        var reward = GameHandler.instance.getAllDogs.Single(d => d.dogName == Text(All("DogCard")[0], "Name"));
        // A reward dog's price is its base happiness times its quality plus one, times 10.
        Assert.Equal(((int)reward.baseHappiness * ((int)reward.quality + 1) * 10).ToString(), Text(dogs[1], "Price"));

        var props = Pressable("PropButton(Clone)");
        Do("press PropButton(Clone)", "press PropButton(Clone)");
        var bonuses = new Dictionary<string, float> { ["Ball"] = 1.3f, ["Bone"] = 1.45f, ["Kennel"] = 1.7f };
        var names = new[] { Text(All("PropCard1")[0], "Name"), Text(All("PropCard2")[0], "Name") };
        var costs = props.Select(p => Text(p, "Price")).OrderBy(int.Parse);
        // After two prop buys, each unlocked prop costs its bonus times 22 to the power 1.08,
        // truncated; both lists are sorted so the button order does not matter.
        Assert.Equal(names.Select(n => ((int)(bonuses[n] * Mathf.Pow(22, 1.08f))).ToString()).OrderBy(int.Parse), costs);
    }

    [Fact]
    public void PurchasesAreRefusedWhenTheExhibitIsFull()
    {
        Play();
        Do("press Test");
        OpenSnootbox();
        Do("press Open");
        // Four rounds pass the capacity of 3, so the last round is already refused; a further
        // round must also leave the borks untouched.
        for (int i = 0; i < 4; i++) Do("press DogButton(Clone)", "press PropButton(Clone)");
        Assert.Equal("Dogs: 3/3", Text(Host.Find("Exhibit1"), "DogsCount"));
        Assert.Equal("Props: 3/3", Text(Host.Find("Exhibit1"), "PropsCount"));
        var borks = Text("Borks");
        Do("press DogButton(Clone)", "press PropButton(Clone)");
        Assert.Equal(borks, Text("Borks"));
    }

    [Fact]
    public void PurchasesAreRefusedWhenBorksAreShort()
    {
        Play();
        Do("press Test");
        OpenSnootbox();
        // 390 minus 371 leaves 19, one short of the first dog's price of 20, so both purchases are
        // refused.
        GameHandler.instance.ModifyBorks(-371);
        Do("press Open", "press DogButton(Clone)", "press PropButton(Clone)");
        Assert.Equal("19", Text("Borks"));
        Assert.Equal("Dogs: 0/3", Text(Host.Find("Exhibit1"), "DogsCount"));
        Assert.Equal("Props: 0/3", Text(Host.Find("Exhibit1"), "PropsCount"));
    }

    [Fact]
    public void TheShopIgnoresPressesBeforeAnExhibitOpenedItAndLockedButtons()
    {
        Play();
        // Invoking the click directly skips the host's pressable check, so this shows the shop
        // itself ignores it until an exhibit opens it.
        All("DogButton(Clone)")[0].GetComponent<Button>().onClick.Invoke();
        Do("wait 0.1");
        Assert.Equal("190", Text("Borks"));
        Assert.Equal("Dogs: 0/3", Text(Host.Find("Exhibit1"), "DogsCount"));

        Do("press Open");
        // The second dog is still locked, and no prop is unlocked without a snootbox, so the host
        // finds no pressable button.
        Assert.Equal("no button DogButton(Clone)\n", Do("press DogButton(Clone) 2"));
        Assert.Equal("no button PropButton(Clone)\n", Do("press PropButton(Clone)"));
    }

    [Fact]
    public void AnEmptyRewardPoolGivesAnEmptyGreyCard()
    {
        Play();
        Do("press Test");
        OpenSnootbox();
        GameHandler.instance.ModifyBorks(1);
        // The first snootbox took two of the three props, so the second box has only one left and
        // its second prop card stays empty and gray.
        Do("press Snootbox");
        var card = All("PropCard2")[0];
        Assert.Equal("", Text(card, "Name"));
        Assert.Equal(Color.gray, Child(card, "QualityFrame").GetComponent<Image>().color);
        Assert.False(Child(card, "Portrait").activeSelf);
        Assert.NotEqual("", Text(All("PropCard1")[0], "Name"));
    }

    [Fact]
    public void PettingPaysMoreWithPropsAndWithDogsOfTheSameType()
    {
        Play();
        Do("press Test");
        OpenSnootbox();
        Do("press Open", "press DogButton(Clone)", "press DogButton(Clone) 2", "press PropButton(Clone)", "wait 9", "press Pet", "wait 0.8");
        var prop = Host.Find("Exhibit1").GetComponent<Exhibit>().props.Single();
        // A Normal dog of base 2 beside one dog of another type (x1.25), with one prop.
        var expected = new Dictionary<string, string> { ["Ball"] = "3", ["Bone"] = "3", ["Kennel"] = "4" };
        // With the bonuses used above, 2 × 1.25 × 1.7 = 4.25 shows as 4 for Kennel, while Ball
        // (3.25) and Bone (3.625) both show 3.
        Assert.Equal(expected[prop.propName], Text("BorksGainText"));
    }

    [Fact]
    public void ASoundIsDroppedWhenEveryChannelIsBusy()
    {
        Play();
        // Ten button sounds fill every channel, so the extra clip is not played and only the ten
        // button clips are heard.
        for (int i = 0; i < 10; i++) SoundHandler.instance.PlayButton();
        SoundHandler.instance.PlayClip(new AudioClip { name = "extra", length = 1 });
        Assert.Equal(Enumerable.Repeat("button", 10), Playing());
    }
}
