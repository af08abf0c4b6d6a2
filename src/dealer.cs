/*
 * Runs a two-sided fruit-card bell game. FixedUpdate advances a deal timer and calls getCards
 * about every three seconds. Each dealt card adds its fruit to the manager's totals, and a total
 * of exactly five opens the bell. LeftBell and RightBell move one card toward the presser when the
 * bell is open and away when it is not. Update shows the counts and ends the round when a side
 * reaches zero, and in computer mode FixedUpdate presses the right bell on its own timer.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

//游戏管理器
/// <summary>
/// Game manager: deals cards, keeps both card totals, settles bell presses, runs the computer
/// player and checks for the end of the game.
/// </summary>
public class dealer : MonoBehaviour
{
    
    public Image pinkButton;

    public Image whiteButton;

    public Image blueButton;

    public Image yellowButton;

    public Camera mainCam;

    public Color yellow;

    public Color white;

    public Color blue;

    public Color pink;
    [HideInInspector]
    public bool isPVE;
    //AI速度
    float AIspeed;
    //AI混乱概率
    float AIwrongProbability;
    //AI计时器
    float AItimer;
    //AI力量条
    public Slider AISlider;
    public AudioSource cardMusic;
    //添加token
    public AudioSource getCard;
    //扔token
    public AudioSource loseCard;
    //cd图片
    public Image CDmask;

    [HideInInspector]
    public bool isPlay = false;

    float timer = 0;

    public GameObject overPanel;

    public Animator overPanelController;

    public GameObject welcomePanel;
    //游戏设定面板
    public Text cardCountText;

    public Slider cardCountSlider;

    public Slider AIcardCountSlider;

    public Text AIcardCount;

    public Text AIStrength;
    //游戏显示牌数
    public Text leftScore;

    public Text rightScore;

    public GameObject rightGetCard;

    public GameObject leftGetCard;

    public GameObject leftLoseCard;

    public GameObject rightLoseCard;

    [HideInInspector]
    public int appleCount;//苹果数量
    [HideInInspector]
    public int waterMelonCount;//西瓜数量
    [HideInInspector]
    public int bananaCount;//香蕉数量

    [HideInInspector]
    public static dealer Manager;//静态游戏管理器

    public Transform left;//左边生成卡牌的锚

    public Transform right;//右边生成卡牌的锚

    public List<GameObject> Cards = new List<GameObject>();//所有预制体卡牌的数组

    /// <summary>
    /// Starting hand per side, read from a slider in StartGame and restored to both sides whenever
    /// a round ends.
    /// </summary>
    int cardCount = 10;//玩家选择牌数

    int LeftCardCount = 10;//左边当前牌数

    int RightCardCount = 10;//右边当前牌数

    /// <summary>
    /// Increases with every deal so card.Awake gives newer cards a higher sortingOrder.
    /// </summary>
    [HideInInspector]
    public int z = 1;//卡牌绘图层次

    bool canUseBell = false;//是否可以按铃铛

    /// <summary>
    /// Exclusive upper bound for Random.Range over Cards, so only the first cardSize prefabs are
    /// dealt. openAnimalCards switches it between 23 and 19, and Cards needs at least that many
    /// entries.
    /// </summary>
    int cardSize = 23;//动物牌的数量 

    public GameObject leftLose;

    public GameObject rightLose;

    public GameObject leftWin;

    public GameObject rightWin;

    public int FPS = 30;//游戏速度调节
    /// <summary>
    /// Registers this instance as the static Manager that card and anim reach. It also restores the
    /// background colour saved under the PlayerPrefs key color; an unsaved or unknown value leaves
    /// the camera colour as set in the scene.
    /// </summary>
    void Awake()
    {
        showAds();
        Application.targetFrameRate = FPS;
        Manager = GetComponent<dealer>();
        Input.multiTouchEnabled = false;
        pinkButton.color = pink;
        blueButton.color = blue;
        yellowButton.color = yellow;
        whiteButton.color = white;
        if(PlayerPrefs.GetString("color") =="yellow")
        {
            mainCam.backgroundColor = yellow;
        }
        else if (PlayerPrefs.GetString("color") == "pink")
        {
            mainCam.backgroundColor = pink;
        }
        else if (PlayerPrefs.GetString("color") == "blue")
        {
            mainCam.backgroundColor = blue;
        }
        else if (PlayerPrefs.GetString("color") == "white")
        {
            mainCam.backgroundColor = white;
        }
    }

    //双方添加卡牌到场上
    public void getCards()
    {
        // Restarts the computer's reaction timer so it measures from this deal.
        AItimer = 0;
        cardMusic.Play();
        z++;
        // Each deal costs both sides one card.
        LeftCardCount--;
        RightCardCount--;
        canUseBell = false;
        // The totals are zeroed first because Instantiate runs each new card's Awake at once,
        // which adds that card's fruit. The check below therefore sees only the two cards just
        // dealt: for example, two apples plus three apples gives appleCount 5 and opens the bell.
        appleCount = 0;
        waterMelonCount = 0;
        bananaCount = 0;
        Instantiate(Cards[Random.Range(0, cardSize)], left.position, Quaternion.identity);
        Instantiate(Cards[Random.Range(0, cardSize)], right.position, Quaternion.identity);
        if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
        {
            canUseBell = true;
        }
        else
        {
            canUseBell = false;
        }
    }

    //右侧弹铃铛
    public void RightBell()
    {                      
        // Zeroing timer restarts the deal cycle, so the next automatic deal comes a full cycle
        // after a press.
        timer = 0;
        AItimer = 0;
        appleCount = waterMelonCount = bananaCount = 0;
        // A press while the bell is open moves one card from left to right, and a press while it
        // is closed moves one from right to left. Both paths then deal a fresh pair, whose totals
        // decide the next bell state.
        if (canUseBell)
        {
            z++;
            rightGetCard.SetActive(true);
            Instantiate(Cards[Random.Range(0, cardSize)], left.position, Quaternion.identity);
            Instantiate(Cards[Random.Range(0, cardSize)], right.position, Quaternion.identity);
            LeftCardCount--;
            RightCardCount++;
            getCard.Play();
            if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
            {
                canUseBell = true;
            }
            else
            {
                canUseBell = false;
            }
        }
        else
        {
            z++;
            rightLoseCard.SetActive(true);
            RightCardCount--;
            LeftCardCount++;
            Instantiate(Cards[Random.Range(0, cardSize)], right.position, Quaternion.identity);
            Instantiate(Cards[Random.Range(0, cardSize)], left.position, Quaternion.identity);
            loseCard.Play();
            if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
            {
                canUseBell = true;
            }
            else
            {
                canUseBell = false;
            }
        }
    }
    //左侧弹铃铛
    public void LeftBell()
    {  
        timer = 0;
        AItimer = 0;
        appleCount = waterMelonCount = bananaCount = 0;
        // Mirror of RightBell: a correct press takes one card from the right, and a wrong press
        // gives one to the right.
        if (canUseBell)
        {
            z++;
            leftGetCard.SetActive(true);
            RightCardCount--;
            LeftCardCount++;
            Instantiate(Cards[Random.Range(0, cardSize)], right.position, Quaternion.identity);
            Instantiate(Cards[Random.Range(0, cardSize)], left.position, Quaternion.identity);
            getCard.Play();
            if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
            {
                canUseBell = true;
            }
            else
            {
                canUseBell = false;
            }
        }
        else
        {
            
            z++;
            leftLoseCard.SetActive(true);
            LeftCardCount--;
            RightCardCount++;                
            Instantiate(Cards[Random.Range(0,  cardSize)], left.position, Quaternion.identity);
            Instantiate(Cards[Random.Range(0,  cardSize)], right.position, Quaternion.identity);
            loseCard.Play();
            if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
            {
                canUseBell = true;
            }
            else
            {
                canUseBell = false;
            }
        }
    }
    //退出游戏
    public void quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Recomputes canUseBell every frame from the same totals that the deal and bell methods check.
    /// </summary>
    void Update()
    {
        if (appleCount == 5 || waterMelonCount == 5 || bananaCount == 5)
        {
            canUseBell = true;
        }
        else
        {
            canUseBell = false;
        }
        leftScore.text = "" + LeftCardCount;
        rightScore.text = "" + RightCardCount;
        
        // Either count reaching zero ends the round, and both at zero is a draw. Each ending
        // restores both counts to cardCount and clears isPlay, so this branch runs once and the
        // over panel opens one second later.
        if ( LeftCardCount == 0)
        {
            if (RightCardCount == 0)
            {
                //平局处理

                leftWin.SetActive(true);
                rightWin.SetActive(true);
                Invoke("openOverPanel", 1);
                LeftCardCount = cardCount;
                RightCardCount = cardCount;
                timer = 0;
                isPlay = false;
            }
            else
            {
                //左边输了
                leftLose.SetActive(true);
                rightWin.SetActive(true);
                Invoke("openOverPanel", 1);
                LeftCardCount = cardCount;
                RightCardCount = cardCount;
                timer = 0;
                isPlay = false;
            }
        }
        else if(RightCardCount == 0)
        {
            //右边输了
            rightLose.SetActive(true);
            leftWin.SetActive(true);
            Invoke("openOverPanel", 1);
            LeftCardCount = cardCount;
            RightCardCount = cardCount;
            timer = 0;
            isPlay = false;
        }
        if (isPVE)
        {
            // Live labels beside the setup sliders, showing the computer's card count and strength
            // in PVE or the card count otherwise.
            AIcardCount.text = "AI牌数"+AIcardCountSlider.value;
            AIStrength.text = "AI点数" + AISlider.value;
        }

        else {
            cardCountText.text = "牌数:" + cardCountSlider.value;
        }
    }
    //首次开始游戏
    public void StartGame()
    {            
        welcomePanel.SetActive(false);
        if (isPVE)
        {
            cardCount = (int)AIcardCountSlider.value;
        }
        else
        {
            cardCount = (int)cardCountSlider.value;
        }
        // getCards here takes one card from each side, but the counts are overwritten just after,
        // so the first deal costs nothing.
        getCards();
        LeftCardCount = cardCount;
        RightCardCount = cardCount;
        leftWin.SetActive(false);
        rightWin.SetActive(false);
        leftLose.SetActive(false);
        rightLose.SetActive(false);
        isPlay = true;
        // AIspeed is the computer's reaction delay in seconds: a strength of 70 gives 30/30 = 1
        // second, and 100 gives 0.
        AIspeed = (100 - AISlider.value)/30;
        // At 70, AIwrongProbability is 30/500 = 0.06, so the wrong-press roll is a 1 in 1666 chance
        // each fixed step. A slider value of 100 makes it zero and the division infinite.
        AIwrongProbability = (100 - AISlider.value)/500;
    }

    public void openAnimalCards(bool isOpen)
    {
        if (isOpen)
        {
            cardSize = 23;
        }
        else
        {
            cardSize = 19;
        }
    }

    public void openOverPanel()
    {
        overPanel.SetActive(true);
        overPanelController.SetBool("isOpen", true);
    }

    void FixedUpdate()
    {
        // Both timers advance 0.02 per fixed step and only while isPlay; timer wraps at 3.
        if (isPlay)
        {
            timer += 0.02f;
            timer %= 3;
            AItimer += 0.02f;
        }
        // A deal fires when timer falls in the last step before the wrap, about every 150 steps.
        // CDmask fills from 0 toward 1 over the same cycle.
        if (isPlay && timer >= 2.99f)
        {
            getCards();
        }
        CDmask.fillAmount = timer / 2.99f;
        // The computer presses the right bell once its timer reaches AIspeed: always when a total
        // is five, otherwise on a 1 in (int)(100/AIwrongProbability) roll.
        if(isPlay && AItimer >= AIspeed -0.01f && canUseBell && isPVE)
        {
            RightBell();
            AItimer = 0;
        }
        else if(isPlay && isPVE && AItimer>= AIspeed - 0.01f && !canUseBell && Random.Range(0, (int)(100/AIwrongProbability)) == 0)
        {
            RightBell();
            AItimer = 0;
        }
    }

    /// <summary>
    /// Each colour method sets the camera background and saves the choice for Awake to restore on
    /// the next launch.
    /// </summary>
    public void pinkColor()
    {
        mainCam.backgroundColor = pink;
        PlayerPrefs.SetString("color","pink");
    }

    public void blueColor()
    {
        mainCam.backgroundColor = blue;
        PlayerPrefs.SetString("color", "blue");
    }

    public void whiteColor()
    {
        mainCam.backgroundColor = white;
        PlayerPrefs.SetString("color", "white");
    }
    public void yellowColor()
    {
        mainCam.backgroundColor =yellow;
        PlayerPrefs.SetString("color", "yellow");
    }

    public void openAI()
    {
        isPVE = true;
    }
    public void showAds()
    {
        // Initializes Unity Ads in test mode where supported and shows the start placement only if
        // an ad is already ready.
        if(Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_GAME_ID",true);
        }
        if (Advertisement.IsReady())
        {
            Advertisement.Show("start");
        }
    }
}
