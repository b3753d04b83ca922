/*
 * Controls the player body. A key press or click sets a pending move, and while the game state is
 * game, Update turns that move into one jump. Trigger and collision contacts end the round on
 * blocks or collect gems. The first move while the body is kinematic calls startGame, which
 * unfreezes the body, so input, start and jump all happen in one Update call.
 */
using UnityEngine;

public class PlayerManager : ManagerBase
{
    public enum Movement
    {
        none,
        left,
        right
    }

    Rigidbody rigidBody; 
    private bool gameOver;
    
    public GameObject particleSystemCrash;
    public GameObject particleSystemGem;

    /// <summary>
    /// These values are passed to AddForce in its default mode, so the resulting jump speed depends
    /// on the body's mass and the fixed time step.
    /// </summary>
    public float JumpForce = 700;
    public float JumpForceLeft = -200;
    public float JumpForceRight = 200;

    public Movement movement;

    void Start()
    {
        gameOver = false;
        rigidBody = GetComponent<Rigidbody>();
        // Sets the global time scale to 2; GameManager's pause toggle resumes to the same value.
        Time.timeScale=2;
    }

    public void resetPlayer() 
    {
        transform.position = new Vector3(0, -10, 0);
        // Each round starts 10 units below the origin, turned 45 degrees about z.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
    }

    public void freezePlayer() 
    {
        // The body is fetched here too because GameManager.Start may call this method before this
        // Start has run.
        if (rigidBody == null) 
        {
            rigidBody = GetComponent<Rigidbody>();
        }
        rigidBody.isKinematic = true;
    }

    public void unfreezePlayer()
    {
        if (rigidBody == null)
        {
            rigidBody = GetComponent<Rigidbody>();
        }
        rigidBody.isKinematic = false;
    }
    

    void Update() 
    {
        if (gameManager.isInGame()) 
        {
            checkKeyboardInput();
            checkTouchInput();

            if ((rigidBody.isKinematic) && (movement != Movement.none))
            {
                gameManager.startGame();
            }

            movePlayer();  
        }
    }

    public void checkKeyboardInput() 
    {
        if(Input.GetKeyDown(KeyCode.A)) 
        {
            movement = Movement.left;
        }
        // A and S choose left and right; if both are pressed in one frame, right wins because S is
        // checked second.
        if (Input.GetKeyDown(KeyCode.S))
        {
            movement = Movement.right;
        }
    }

    public void checkTouchInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A click on the left half of the screen jumps left; e.g. on a 1080-pixel-wide screen
            // that is x below 540.
            if (Input.mousePosition.x < Screen.width/2)
            {
                movement = Movement.left;
            } 
            else
            {
                movement = Movement.right;
            }
            
        }
    }

    private void movePlayer() 
    {
        switch (movement) 
        {
            case Movement.left:
                // Velocity is zeroed first so every jump has the same height whatever the falling
                // speed, and the spin is then set directly to 100 about z, mirrored for right.
                rigidBody.velocity = new Vector3(0, 0, 0);
                rigidBody.AddForce(new Vector3(JumpForceLeft, JumpForce, 0));
                rigidBody.angularVelocity = new Vector3(0, 0, 0);
                rigidBody.angularVelocity = new Vector3(0, 0, 100);
                soundManager.playJumpSound();
                break;

            case Movement.right:
                rigidBody.velocity = new Vector3(0, 0, 0);
                rigidBody.AddForce(new Vector3(JumpForceRight, JumpForce, 0));
                rigidBody.angularVelocity = new Vector3(0, 0, 0);
                rigidBody.angularVelocity = new Vector3(0, 0, -100);
                soundManager.playJumpSound();
                break;
        }
        // Clearing the move makes each press produce one jump.
        movement = Movement.none;
    }
    
    void OnTriggerEnter(Collider other) 
    {
        // The game-over check stops a second contact from running the crash sequence again in the
        // same round.
        if (gameManager.isGameOver()) {
            return;
        }

        if(other.tag == "Block") 
        {
            rigidBody.velocity = new Vector3(0,0,0);
            cameraManager.shake();
            soundManager.playShatterSound();
            gameManager.gameOver();

            // The particles spawn at z -4, between the play plane at z 0 and the camera at z -10.
            Instantiate(particleSystemCrash, new Vector3(transform.position.x, transform.position.y, -4), Quaternion.identity);
        }

        if (other.tag == "Gem")
        {
            // A gem adds one point and two seconds and is then hidden, which frees it for
            // GameManager's pool.
            scoreManager.addScore();
            timerManager.addTime(2);
            soundManager.playGemSound();
            other.gameObject.SetActive(false);
            Instantiate(particleSystemGem, new Vector3(transform.position.x, transform.position.y, -4), Quaternion.identity);
        }
    }
    void OnCollisionEnter(Collision other)
    {
        if (gameManager.isGameOver())
        {
            return;
        }

        // Same crash handling as the trigger path, for blocks with solid colliders.
        if (other.transform.tag == "Block")
        {
            rigidBody.velocity = new Vector3(0, 0, 0);
            cameraManager.shake();
            soundManager.playShatterSound();
            gameManager.gameOver();

            Instantiate(particleSystemCrash, new Vector3(transform.position.x, transform.position.y, -4), Quaternion.identity);
        }

        
    }
}
