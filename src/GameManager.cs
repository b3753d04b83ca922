/*
 * Runs the menu, game and game-over states, the UI panels and obstacle spawning. Awake builds
 * fixed pools of inactive blocks, small blocks and gems. During play, Update calls spawnRow
 * whenever fewer than four large blocks are active; each row reuses pooled objects and raises the
 * spawn point by 30 units. The button handlers switch panels and reset score, timer, player and
 * camera. PlayerManager drives the round: it calls startGame on the first move and gameOver when
 * the player hits a block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameManager : ManagerBase
{
    /// <summary>
    /// The pools never grow after Awake; an object counts as free while it is inactive in the
    /// hierarchy.
    /// </summary>
    private List<GameObject> blockList = new List<GameObject>();
    private List<GameObject> smallBlockList = new List<GameObject>();
    private List<GameObject> gemList = new List<GameObject>();
    
    public GameObject BlockGO;
    public GameObject SmallBlockGO;
    public GameObject GemGO;
    /// <summary>
    /// Spawn point of the next row; starts at y 12 and climbs 30 per row.
    /// </summary>
    private Vector3 gamePosition;

    public enum GameState { menu, tutorial, game, gameOver };
    public GameState gameState;

    public GameObject menuPanel;
    public GameObject gameOverPanel;
    public GameObject gamePanel;
    public GameObject rulesPanel;

    public Text scoreText;
    public Text menuHiScoreText;

    public Text gameOverScoreText;
    public Text gameOverHiScoreText;
    public Image miniTut;

    public Image tut1;
    public Image tut2;
    public Image tut3;
    public Image tut4;
    public Image tut5;
    public Text tutBackButton;
    public Text tutNextButton;
    public Button playAgain;
    /// <summary>
    /// Current tutorial page; the next and back handlers keep it between 1 and 5.
    /// </summary>
    private int tutstate = 1;

    /// <summary>
    /// Set on the first play press, so later presses go through the ad call first.
    /// </summary>
    private bool hasPlayed;
    
    void Awake() 
    {
        gamePosition = new Vector3(0, 12, 0);

        for(int i = 0; i < 10; i++) 
        {
            // Each pooled object is created inactive; spawnRow sets its real position when it is
            // used.
            GameObject temp = Instantiate(BlockGO, new Vector3(0, -40, 0), Quaternion.identity);
            temp.transform.SetParent(transform, false);
            temp.SetActive(false);
            temp.transform.position = gamePosition;
            blockList.Add(temp);
        }
        // A row uses one block, two small blocks and one or two gems, hence these larger pools.
        for (int i = 0; i < 30; i++)
        {
            GameObject tempSmall = Instantiate(SmallBlockGO, new Vector3(0, -40, 0), Quaternion.identity);
            GameObject tempGem = Instantiate(GemGO, new Vector3(0, -40, 0), Quaternion.identity);
            tempSmall.transform.SetParent(transform, false);
            tempSmall.SetActive(false);
            smallBlockList.Add(tempSmall);
            tempGem.transform.SetParent(transform, false);
            tempGem.SetActive(false);
            gemList.Add(tempGem);
        }
    }

    void Start()
    {
        // The player is frozen at Start so it stays still behind the menu until a round starts.
        gameState = GameState.menu;
        playerManager.freezePlayer();
        menuPanel.SetActive(true);
        gameOverPanel.SetActive(false);
        gamePanel.SetActive(false);
        rulesPanel.SetActive(false);
        hasPlayed = false;
    }

    /// <summary>
    /// Leaves the state at game with the player kinematic; physics only begins once PlayerManager
    /// sees the first input and calls startGame.
    /// </summary>
    void resetGame() 
    {
        gamePosition = new Vector3(0, 12, 0);
        clearObstacles();
        playerManager.resetPlayer();
        cameraManager.resetCamera();
        gameState = GameState.game;
        playerManager.freezePlayer();
    }

    void Update() 
    {
        // Space toggles pause: a time scale of 0 stops play, and resuming restores 2, the value
        // PlayerManager sets at Start.
        if (Input.GetKeyDown(KeyCode.Space)) 
        {
            if (Time.timeScale == 0) 
            {
                Time.timeScale = 2f;
            } else {
                Time.timeScale = 0;
            }
        }

        if (gameState == GameState.menu) 
        {
            // Scores are padded to four digits, e.g. 37 shows as 0037.
            menuHiScoreText.text = "最高分: " + scoreManager.getHiScore().ToString("D4");
            
        } 
        else if (gameState == GameState.game) 
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                menu();
            }
            scoreText.text = "得分: " + scoreManager.getScore().ToString("D4");

            // Only large blocks are counted, and at most one row is added per frame until four are
            // active.
            if (getObstacleCount() < 4) 
            {
                spawnRow();
            }
            
        } 
        else if (gameState == GameState.gameOver)
        {
            gameOverScoreText.text = "得分: " + scoreManager.getScore().ToString("D4");
            gameOverHiScoreText.text = "最高分: " + scoreManager.getHiScore().ToString("D4");

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                menu();
            }
        }
        else if (gameState == GameState.tutorial)
        {
            
        }
    }

    /// <summary>
    /// Deactivates every pooled object so the next round spawns from a clean pool.
    /// </summary>
    private void clearObstacles() 
    {
        foreach (GameObject block in blockList) 
        {
            block.SetActive(false);
        } 
        foreach (GameObject smallBlock in smallBlockList)
        {
            smallBlock.SetActive(false);
        }
        foreach (GameObject gemBlock in gemList)
        {
            gemBlock.SetActive(false);
        }
    }

    /// <summary>
    /// Places a large block at the spawn point and a gem within 1 unit of it. With a 40% chance
    /// (Random.Range gives 0 to 9, and only 6 to 9 pass), a second gem goes 7 to 10 below. One
    /// small block goes 4 to 6 below and another 6 to 9 above, both within 2 units horizontally.
    /// Children are switched on as well, so a reused object shows all its parts.
    /// </summary>
    private void spawnRow() 
    {
        GameObject block = getBlock();
        block.transform.position = new Vector3(gamePosition.x, gamePosition.y, gamePosition.z);
        block.SetActive(true);
        foreach (Transform child in block.transform)
        {
            child.gameObject.SetActive(true);
        }

        GameObject gem = getGem();
        gem.transform.position = new Vector3(gamePosition.x + Random.Range(-1f, 1f), gamePosition.y, gamePosition.z);
        gem.SetActive(true);
        foreach (Transform child in gem.transform)
        {
            child.gameObject.SetActive(true);
        }

        int random = Random.Range(0, 10);
        if (random > 5)
        {
            GameObject gem2 = getGem();
            gem2.transform.position = new Vector3(gamePosition.x + Random.Range(-2f, 2f), gamePosition.y - Random.Range(7f, 10), gamePosition.z);
            gem2.SetActive(true);
            foreach (Transform child in gem2.transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        GameObject smallBlock = getSmallBlock();
        smallBlock.transform.position = new Vector3(gamePosition.x + Random.Range(-2f, 2f), gamePosition.y - Random.Range(4f, 6), gamePosition.z);
        smallBlock.SetActive(true);
        foreach (Transform child in smallBlock.transform)
        {
            child.gameObject.SetActive(true);
        }

        GameObject smallBlock2 = getSmallBlock();
        smallBlock2.transform.position = new Vector3(gamePosition.x + Random.Range(-2f, 2f), gamePosition.y + Random.Range(6f, 9f), gamePosition.z);
        smallBlock2.SetActive(true);
        foreach (Transform child in smallBlock2.transform)
        {
            child.gameObject.SetActive(true);
        }


        // The next row is 30 higher at a random x from -6 to 6; e.g. rows at y 12, 42, 72.
        gamePosition = new Vector3(Random.Range(-6f, 6), gamePosition.y + 30, 0);
    }

    private int getObstacleCount() 
    {
        return blockList.FindAll(o => o.gameObject.activeInHierarchy).Count;
    }

    private GameObject getBlock() 
    {
        // List.Find returns null when every pooled object is active.
        return blockList.Find(o => !o.gameObject.activeInHierarchy);
    }
    private GameObject getSmallBlock()
    {
        return smallBlockList.Find(o => !o.gameObject.activeInHierarchy);
    }
    private GameObject getGem()
    {
        return gemList.Find(o => !o.gameObject.activeInHierarchy);
    }

    public bool isGameOver() {
        if (gameState == GameState.gameOver) 
        {
            return true;
        }

        return false;
    }

    public bool isInGame() {
        if (gameState == GameState.game) 
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Stops the timer, shows the game-over panel and starts the coroutine that hides the
    /// play-again button for a while.
    /// </summary>
    public void gameOver() {
        gameState = GameState.gameOver;
        timerManager.freezeTimer();
        soundManager.PlayGameOverMusic();
        StartCoroutine(setupGameOverPanel());
        gameOverPanel.SetActive(true);
        gamePanel.SetActive(false);
    }
    private IEnumerator setupGameOverPanel()
    {
        playAgain.gameObject.SetActive(false);
        // WaitForSeconds uses scaled time, so at a time scale of 2 this is about one real second,
        // and it stalls while the game is paused at 0.
        yield return new WaitForSeconds(2);
        playAgain.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reached by Escape in play or game over and from either end of the tutorial. Only the timer
    /// is frozen here; the player is frozen again when playClicked runs resetGame.
    /// </summary>
    public void menu() {
        gameState = GameState.menu;
        timerManager.freezeTimer();
        gameOverPanel.SetActive(false);
        gamePanel.SetActive(false);
        rulesPanel.SetActive(false);
        menuPanel.SetActive(true);
        soundManager.PlayMenuMusic();
    }

    /// <summary>
    /// Serves both first play and play again; from the second press on, RewardAD is called on the
    /// ad manager singleton before the round is set up. The score and timer are reset before
    /// resetGame sets the state to game.
    /// </summary>
    public void playClicked() 
    {
        Debug.Log("aaaaaa");
        if (hasPlayed) 
        {
            UnitySingleton<ELBERA.ADV.YFAdvMgr>.Instance.RewardAD();
        }
        else if (!hasPlayed)
        {
            hasPlayed = true;
        }
        
        
        menuPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        rulesPanel.SetActive(false);
        gamePanel.SetActive(true);
        // The small tutorial image stays visible until startGame hides it on the first move.
        miniTut.gameObject.SetActive(true);
        soundManager.PlayMusicGame();
        scoreManager.clearScore();
        timerManager.resetTimer();
        resetGame();
    }

    public void startGame()
    {
        playerManager.unfreezePlayer();
        timerManager.unfreezeTimer();
        miniTut.gameObject.SetActive(false);
    }

    public void exitClicked() 
    {
        Application.Quit();
    }

    public void rulesClicked() 
    {
        menuPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        gamePanel.SetActive(false);
        rulesPanel.SetActive(true);
        // The tutorial always opens at page 1.
        soundManager.PlayRulesMusic();

        tutstate = 1;
        setTutButtons();
        activateTutImage(tutstate);
    }

    public void rulesNextClicked() 
    {
        soundManager.playGemSound();
        // On page 5 the next button returns to the menu instead of advancing, which matches the
        // label setTutButtons gives it.
        if (tutstate == 5) 
        {
            menu();
            return;
        }

        if (tutstate < 5) 
        {
            tutstate++;
        }
        activateTutImage(tutstate);
        setTutButtons();
    }

    public void rulesBackClicked() 
    {
        soundManager.playGemSound();
        // On page 1 the back button returns to the menu.
        if (tutstate == 1)
        {
            menu();
            return;
        }
        if (tutstate > 1)
        {
            tutstate--;
        }
        activateTutImage(tutstate);
        setTutButtons();
    }

    /// <summary>
    /// Both labels get their default text first, then page 1 changes the back label and page 5
    /// changes the next label to the text used for going to the menu.
    /// </summary>
    public void setTutButtons() 
    {
        tutNextButton.text = "继续";
        tutBackButton.text = "返回";
        if (tutstate == 1) 
        {
            tutBackButton.text = "主页";
        } 

        if (tutstate == 5) 
        {
            tutNextButton.text = "主页";
        }
    }

    /// <summary>
    /// Hides all five images first so that only one shows; a number outside 1 to 5 leaves all of
    /// them hidden.
    /// </summary>
    public void activateTutImage(int num) 
    {
        tut1.gameObject.SetActive(false);
        tut2.gameObject.SetActive(false);
        tut3.gameObject.SetActive(false);
        tut4.gameObject.SetActive(false);
        tut5.gameObject.SetActive(false);

        switch(num) {
            case 1: tut1.gameObject.SetActive(true); break;
            case 2: tut2.gameObject.SetActive(true); break;
            case 3: tut3.gameObject.SetActive(true); break;
            case 4: tut4.gameObject.SetActive(true); break;
            case 5: tut5.gameObject.SetActive(true); break;
        }
    }

    
}
