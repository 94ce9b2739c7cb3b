/*
 * Runs the meta-progression loop: the borks currency, experience and levels, and the snootbox
 * reward chest. Awake loads every dog and prop prefab from Resources into full lists and into
 * reward pools, then draws the counters. Gaining borks also adds experience, each level-up grants
 * a snootbox, and opening one draws rewards out of the pools and switches to the reward screen and
 * chest animation. The chest coroutine later restores the default post-processing and the GUI
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

public class GameHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the GameHandler that woke last.
    /// </summary>
    public static GameHandler instance;

    [Space]
    public Color[] qualityColors = new Color[] { Color.gray, Color.blue, Color.magenta, Color.red };

    [SerializeField]
    private Dog firstUnlockedDog;
    private List<Dog> allDogs = new List<Dog>();
    private List<Prop> allProps = new List<Prop>();

    private int currentBorks = 190;
    public TextMeshProUGUI borksText;

    [SerializeField]
    private Transform snootboxButtonTransform;
    /// <summary>
    /// Pools of rewards not yet awarded; OpenSnootBox removes each item it draws, so this code
    /// never hands out the same dog or prop twice.
    /// </summary>
    private List<Dog> rewardableDogs = new List<Dog>();
    private List<Prop> rewardableProps = new List<Prop>();

    [SerializeField]
    private GUI_Reward reward_dog;
    [SerializeField]
    private GUI_Reward reward_prop1;
    [SerializeField]
    private GUI_Reward reward_prop2;

    [SerializeField]
    private Transform defaultUI;
    [SerializeField]
    private Transform rewardUI, rewardUI_closedChest;
    [SerializeField]
    private Animator rewardUI_chest;
    [SerializeField]
    private Transform rewardUI_openedChest;
    [SerializeField]
    private AudioClip openingClip;

    [SerializeField]
    private Image expProgressBar;
    [SerializeField]
    private TextMeshProUGUI expText;
    private int level = 0;
    private int totalExp = 0;
    /// <summary>
    /// Threshold for the current level: 50 × 1.17^(level+1) × (level+1)^0.6, truncated to int.
    /// Level 0 needs 58 and level 1 needs 103.
    /// </summary>
    private int nextLevelExp { get { return (int)(50 * Mathf.Pow(1.17f, level + 1) * Mathf.Pow(level + 1, 0.6f)); } } //it works, don't touch it

    private int snootboxes = 0;

    [SerializeField]
    private PostProcessVolume ppVol;
    [SerializeField]
    private PostProcessProfile pppDefault, pppSnootbox;

    [SerializeField]
    private Transform guiCamera;

    /// <summary>
    /// These return the live lists rather than copies, so a caller's changes alter the pools
    /// directly.
    /// </summary>
    public List<Dog> getAllDogs { get { return allDogs; } }

    public List<Prop> getAllProps { get { return allProps; } }

    public int getCurrentBorks { get { return currentBorks; } }

    public List<Dog> getRewardableDogs { get { return rewardableDogs; } }
    public List<Prop> getRewardableProps { get { return rewardableProps; } }

    void Awake()
    {
        instance = this;

        // Only prefabs that carry a Dog component are kept, and each one goes into both the full
        // list and the reward pool.
        foreach (GameObject dogPrefab in Resources.LoadAll<GameObject>("Dogs/")) {
            var d = dogPrefab.GetComponent<Dog>();
            if (d != null)
            {
                allDogs.Add(d);
                rewardableDogs.Add(d);
            }
        }

        foreach (GameObject propPrefab in Resources.LoadAll<GameObject>("Props/")) {
            var p = propPrefab.GetComponent<Prop>();
            if (p != null)
            {
                allProps.Add(p);
                rewardableProps.Add(p);
            }
        }        

        // The starting dog stays in allDogs but can never come out of a snootbox.
        rewardableDogs.Remove(firstUnlockedDog);

        // Zero amounts change no values; they only write the initial experience bar and borks
        // text, e.g. 0/58 and 190.
        AddExp(0);
        ModifyBorks(0);
    }

    void Update()
    {
        
    }

    #region Meta-Progression

    public void ModifyBorks(int amount)
    {
        currentBorks += amount;
        borksText.text = "" + currentBorks;

        // Only gains count as experience; spending borks with a negative amount leaves experience
        // untouched.
        if (amount > 0)
            AddExp(amount);
    }

    public void AddExp(int exp)
    {
        totalExp += exp;

        var currentNeededExp = nextLevelExp;

        // At most one level-up happens per call. 200 exp at level 0 leaves 142 at level 1, which
        // already exceeds 103, but that second level waits for the next AddExp.
        if (totalExp >= currentNeededExp)
        {
            totalExp -= currentNeededExp;
            level++;

            GrantSnootBox();
        }

        // This reads the threshold after any level-up, so the bar and text show progress toward
        // the new level.
        expProgressBar.fillAmount = (float)totalExp / nextLevelExp;
        expText.text = totalExp + "/" + nextLevelExp;
    }

    public void GrantSnootBox()
    {
        snootboxes++;

        // snootboxes counts unopened chests, and the button stays visible until OpenSnootBox
        // brings the count back to zero.
        snootboxButtonTransform.gameObject.SetActive(true);
    }

    public void OpenSnootBox()
    {
        snootboxes--;
        if (snootboxes == 0)
            snootboxButtonTransform.gameObject.SetActive(false);

        Dog d = null;
        Prop p1 = null, p2 = null;

        // Random.Range with ints excludes its upper bound, so the index is always valid. An empty
        // pool leaves its slot null. The two props are distinct because the first is removed
        // before the second draw.
        if (rewardableDogs.Count > 0)
        {
            var index = UnityEngine.Random.Range(0, rewardableDogs.Count);
            d = rewardableDogs[index];
            rewardableDogs.RemoveAt(index);
        }
        if (rewardableProps.Count > 0)
        {
            var index = UnityEngine.Random.Range(0, rewardableProps.Count);
            p1 = rewardableProps[index];
            rewardableProps.RemoveAt(index);
        }
        if (rewardableProps.Count > 0)
        {
            var index = UnityEngine.Random.Range(0, rewardableProps.Count);
            p2 = rewardableProps[index];
            rewardableProps.RemoveAt(index);
        }

        reward_dog.SetupRewardDog(d);
        reward_prop1.SetupRewardProp(p1);
        reward_prop2.SetupRewardProp(p2);

        // Hides the normal UI and shows the closed chest in its entry animation. The snootbox
        // profile and the disabled GUI camera stay in place until ChestOpening restores them.
        defaultUI.gameObject.SetActive(false);
        rewardUI.gameObject.SetActive(true);
        rewardUI_closedChest.gameObject.SetActive(true);
        rewardUI_openedChest.gameObject.SetActive(false);
        rewardUI_chest.gameObject.SetActive(true);

        rewardUI_chest.Play("Enter");
        SoundHandler.instance.PlayButton();
        ppVol.profile = pppSnootbox;
        AdditionsMenuHandler.instance.RefreshButtons();

        guiCamera.gameObject.SetActive(false);
    }

    public void HandleChestOpening()
    {
        SoundHandler.instance.PlayButton();
        StartCoroutine(ChestOpening());
    }

    /// <summary>
    /// Waits 1.3 seconds for the Open animation, then swaps the animated chest for the opened one;
    /// the reward screen itself stays active.
    /// </summary>
    private IEnumerator ChestOpening()
    {
        rewardUI_chest.Play("Open");

        yield return new WaitForSeconds(1.3f);

        SoundHandler.instance.PlayClip(openingClip);
        rewardUI_chest.gameObject.SetActive(false);
        rewardUI_closedChest.gameObject.SetActive(false);
        rewardUI_openedChest.gameObject.SetActive(true);
        ppVol.profile = pppDefault;

        guiCamera.gameObject.SetActive(true);
    }
    #endregion

    #region Test

    /// <summary>
    /// Adds 200 borks, which also counts as 200 experience.
    /// </summary>
    public void Test()
    {
        ModifyBorks(200);
    }

    #endregion
}
