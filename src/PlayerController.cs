/*
 * Runs a first-person player. Input System messages store the movement vector and add up mouse
 * look, and Update spends them once per frame to turn the camera and move the CharacterController.
 * While lookOverride is set, the camera turns toward the point it returns and the player only
 * falls. MessageDie and MessageWin fade the screen through SceneUI. A death resets every root
 * object by broadcasting SceneReset, then fades back in. LateUpdate runs after movement and places
 * the main camera and flashlight at the Eyes and Flashlight child anchors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Start falls back to the first Camera found, but LateUpdate replaces this with Camera.main
    /// every frame.
    /// </summary>
    public Camera camera;
    public Transform flashlight;
    /// <summary>
    /// While lookOverride holds one, the camera turns toward the world point it returns and manual
    /// look and movement stop.
    /// </summary>
    public delegate Vector3 LookTowards();
    [HideInInspector]
    public float baseMoveSpeed = 2.5f;
    [HideInInspector]
    public float currentMoveSpeed = 2.5f;
    [HideInInspector]
    public float cameraSpeed = 15.0f;
    public float highRumble = 0.75f;
    public float lowRumble = 0.25f;
    public float gravityFactor = 1.0f;

    Vector3 playerLook = Vector3.forward;
    /// <summary>
    /// Stops a second death or win from starting while one is running, and pauses movement through
    /// IsMovementPaused.
    /// </summary>
    private bool isDead;
    Vector3 lastPos = Vector3.zero;

    [HideInInspector] public Vector2 movement;
    [HideInInspector] public Vector2 look;
    [HideInInspector] public CharacterController characterController;
    /// <summary>
    /// Yaw and pitch in degrees, kept here so the camera rotation can be rebuilt from scratch each
    /// frame.
    /// </summary>
    float xLook;
    float yLook;
    public LookTowards lookOverride;

    Transform _eyes;
    Transform _flashlight;
    EffigyHandling _effigyHandling;
    Animator _animator;

    void Start()
    {
        if (flashlight == null)
        {
            flashlight = GameObject.Find("Flashlight").transform;
        }
        if (camera == null)
        {
            camera = FindObjectOfType<Camera>();
        }
        if (Gamepad.current != null)
        {
            Gamepad.current.SetMotorSpeeds(0.0f, 0.0f);
        }

        characterController = GetComponent<CharacterController>();

        // The start rotation and position are what SceneReset restores.
        startLook = Camera.main.transform.rotation;
        startPos = transform.position;
        Vector3 angles = Camera.main.transform.rotation.eulerAngles;
        xLook = angles.y;
        // DeltaAngle turns an euler pitch of 350 into -10, so the ±85 clamp in Update works on a
        // signed angle.
        yLook = Mathf.DeltaAngle(0, angles.x);

        _eyes = transform.Find("Eyes");
        _flashlight = transform.Find("Flashlight");
        _effigyHandling = GetComponent<EffigyHandling>();

        _animator = GetComponent<Animator>();

        lastPos = transform.position;

        StartCoroutine(StartScene());
    }

    /// <summary>
    /// Holds a black screen for two seconds, then fades in over three.
    /// </summary>
    IEnumerator StartScene()
    {
        SceneUI ui = FindObjectOfType<SceneUI>();

        ui.FullBlack();

        yield return new WaitForSeconds(2);

        ui.FadeToTransparent(delegate {}, 3);
    }

    public void SceneReset()
    {
        Debug.Log("Player was reset");
        transform.position = startPos;
        Camera.main.transform.rotation = startLook;
        transform.localScale = Vector3.one;

        currentMoveSpeed = baseMoveSpeed;

        // Reading the angles back from the restored rotation keeps the next Update from snapping
        // the camera back to the pre-reset view.
        Vector3 angles = Camera.main.transform.rotation.eulerAngles;
        xLook = angles.y;
        yLook = Mathf.DeltaAngle(0, angles.x);
    }

    private Vector3 startPos;
    private Quaternion startLook;

    public void OnMove(InputValue value)
    {
        movement = value.Get<Vector2>();
    }

    public void OnControllerLook(InputValue value)
    {
    }

    public void OnMouseLook(InputValue value)
    {
        // Mouse deltas add up across events until Update uses and clears them.
        look += value.Get<Vector2>();
    }

    public void MessageDie()
    {
        if (isDead) return;
        isDead = true;
        StartCoroutine(DeathSequence());
    }

    public void MessageWin()
    {
        if (isDead) return;
        isDead = true;
        StartCoroutine(WinSequence());
    }

    IEnumerator WinSequence()
    {
        SceneUI ui = FindObjectOfType<SceneUI>();
        
        bool waitForFade = true;
        ui.FadeToBlack(delegate { waitForFade = false; }, 3);
        while (waitForFade)
        {
            yield return null;
        }

        SceneManager.LoadScene("EndCutscene");
    }

    /// <summary>
    /// Fades to black, resets the scene while the screen is hidden, then fades back in. isDead
    /// stays true until the fade-in ends, so movement stays paused and later deaths are ignored.
    /// </summary>
    IEnumerator DeathSequence()
    {
        SceneUI ui = FindObjectOfType<SceneUI>();

        bool waitForFade = true;

        ui.SetMessage("You died! Try again!");

        ui.FadeToBlack(delegate { waitForFade = false; }, 3);
        while (waitForFade)
        {
            yield return null;
        }

        // The broadcast also reaches this player, whose SceneReset moves it back to the start.
        DoSceneReset();

        waitForFade = true;

        ui.FadeToTransparent(delegate { waitForFade = false; }, 3);
        ui.HideMessage();

        while (waitForFade)
        {
            yield return null;
        }

        isDead = false;
        Debug.Log("Reset complete");
    }

    private void DoSceneReset()
    {
        Debug.Log("Reset scene next");
        // Each hierarchy gets the message once, because only roots broadcast and BroadcastMessage
        // already reaches their children. DontRequireReceiver lets objects without SceneReset be
        // skipped quietly.
        foreach (GameObject root in FindObjectsOfType<GameObject>())
        {
            if (root.transform == root.transform.root)
            {
                root.BroadcastMessage("SceneReset", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Update()
    {
        AnimationHints();

        Vector3 gravity = Vector3.down * gravityFactor;

        // The camera turns at most 150 degrees per second. xLook and yLook follow it, so manual
        // look picks up from wherever the override left the camera.
        if (lookOverride != null)
        {
            Quaternion targetLook = Quaternion.LookRotation(lookOverride() - Camera.main.transform.position, Vector3.up);
            Camera.main.transform.rotation = Quaternion.RotateTowards(Camera.main.transform.rotation, targetLook, 150 * Time.deltaTime);
            Vector3 angles = Camera.main.transform.rotation.eulerAngles;
            xLook = angles.y;
            yLook = Mathf.DeltaAngle(0, angles.x);
            characterController.Move(gravity * Time.deltaTime);
            look = Vector2.zero;
            return;
        }

        if (IsMovementPaused())
        {
            look = Vector2.zero;
            return;
        }

        // The camera axes are flattened and normalized, so looking 45° down still walks forward at
        // full speed instead of about 71%.
        Vector3 flatForward = camera.transform.forward;
        flatForward = new Vector3(flatForward.x, 0, flatForward.z).normalized;
        Vector3 flatRight = camera.transform.right;
        flatRight = new Vector3(flatRight.x, 0, flatRight.z).normalized;
        flatForward *= movement.y;
        flatRight *= movement.x;

        // Gravity is added before the speed scaling, so it is multiplied by currentMoveSpeed as
        // well.
        Vector3 moveVec = flatForward + flatRight + gravity;

        Debug.DrawLine(camera.transform.position, camera.transform.position + playerLook, Color.red, 0.1f);

        // Mouse y is negated because in Unity a negative x rotation pitches the view up.
        yLook += look.y * cameraSpeed * -1.0f * Time.deltaTime;
        xLook += look.x * cameraSpeed * Time.deltaTime;

        yLook = Mathf.Clamp(yLook, -85.0f, 85.0f);

        Quaternion currentLook = Quaternion.AngleAxis(xLook, Vector3.up);

        // Yaw is set as an absolute rotation first. Pitch is then applied about the camera's own x
        // axis, so the two never mix.
        camera.transform.rotation = currentLook;

        camera.transform.Rotate(new Vector3(yLook, 0.0f, 0.0f), Space.Self);

        characterController.Move(moveVec * currentMoveSpeed * Time.deltaTime);

        // Rotate forward to follow
        Vector3 forward = camera.transform.forward;
        Vector3 followForward = new Vector3(forward.x, 0, forward.z).normalized;
        // The body turns only with the camera's yaw and stays upright.
        transform.forward = followForward;

        look = Vector2.zero;
    }

    void AnimationHints()
    {
        // This runs before Update moves the player, so it reports the previous frame's motion.
        if (transform.position != lastPos)
        {
            _animator.SetBool("IsMoving", true);
        }
        else
        {
            _animator.SetBool("IsMoving", false);
        }
        lastPos = transform.position;
    }

    public bool IsMovementPaused()
    {
        return lookOverride != null || isDead;
    }

    /// <summary>
    /// Runs after all Update calls, so the camera sits at the final eye position. EffigyHandling's
    /// late step runs only after the camera is placed.
    /// </summary>
    void LateUpdate()
    {
        camera = Camera.main;
        Camera.main.transform.position = _eyes.position;
        flashlight.transform.position = _flashlight.position;
        flashlight.transform.rotation = camera.transform.rotation;
        _effigyHandling.ManualLateUpdate();
    }
}
