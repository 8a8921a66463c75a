using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class NastyLittleMan : MonoBehaviour
{
    private PlayerController _player;
    private CharacterController _controller;
    private Animator _animator;
    private float moveSpeed = 2;
    private Vector3 lookdir;
    private int layermask;
    private bool didShrink;
    private float preMovementTimer = 1f;
    [HideInInspector]
    public OnBoyDeactivate onDeactivate;


    public delegate void OnBoyDeactivate();

    void Awake()
    {
        _player = FindObjectOfType<PlayerController>();
        _controller = GetComponent<CharacterController>();
        _animator = GetComponent<Animator>();
        // Only colliders on the Default layer can block line of sight.
        layermask = LayerMask.GetMask("Default");
    }

    void Start()
    {
    }

    public void Reset()
    {
        // Delay after first being seen before moving, 1 to 4 seconds.
        preMovementTimer = Random.Range(1f, 4f);
        // A reset can stop DeathAnimation before it clears this.
        didShrink = false;
    }

    // Update is called once per frame
    void Update()
    {
        float distanceThreshold = 0.6f;

        if (didShrink)
        {
            return;
        }

        Vector3 playerPos = _player.transform.position;
        Vector3 boyPos = transform.position;
        lookdir = (new Vector3(playerPos.x, 0, playerPos.z) - new Vector3(boyPos.x, 0, boyPos.z)).normalized;
        transform.rotation = Quaternion.LookRotation(lookdir, Vector3.up);

        // Constant downward component acts as gravity for the CharacterController; with lookdir of
        // length 1 the downward pull is three times the horizontal.
        Vector3 moveDirection = lookdir + (Vector3.down * 3f);
        // Horizontal distance only; 0.6 units or closer triggers the catch.
        float distance = Vector3.Distance(new Vector3(playerPos.x, 0, playerPos.z), new Vector3(boyPos.x, 0, boyPos.z));

        // While movement is paused he neither moves, catches nor stops animating.
        if (_player.IsMovementPaused())
        { // Player can't move

        }
        else if (IsVisible() && distance > distanceThreshold) // if the player can see the boy, move towards the player
        {
            // The delay only counts down while he is visible.
            if (preMovementTimer > 0f)
            {
                preMovementTimer -= Time.deltaTime;
                return;
            }
            _animator.SetBool("IsMoving", true);
            _controller.Move(moveDirection * moveSpeed * Time.deltaTime);
        }
        else if (distance <= distanceThreshold && !didShrink) // if he's close enough to the player, die, player cant control
        { // just one case where the distance is <= distanceThreshold
            // Set first so the catch runs once; Update then returns early until the coroutine
            // finishes.
            didShrink = true;
            // Reaches MessageShrink on the player object with this transform.
            _player.SendMessage("MessageShrink", transform);
            StartCoroutine(DeathAnimation());
        }
        else // the player cant see him, stop
        {
            // Unseen, he only falls under gravity and stands still.
            _controller.Move(Vector3.down * 3f * Time.deltaTime);
            _animator.SetBool("IsMoving", false);
        }
    }

    private bool IsVisible()
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        // Ignores vertical bounds: visible if in front of the camera and horizontally within the
        // viewport.
        if (pos.z > 0 && pos.x > 0f && pos.x < 1f) // assume that the y value is good, becauase he's animated to start off the ground anyway
        {
            // now cast a ray

            Vector3 startpos = Camera.main.transform.position;
            Vector3 dir = transform.position - Camera.main.transform.position;
            RaycastHit[] hits = Physics.RaycastAll(startpos, dir.normalized, Vector3.Distance(transform.position, Camera.main.transform.position), layermask);
            // every collider that we hit now must have the same root. If its the boy, then that wont matter. Else, no line of sight
            bool lineOfSight = true;
            foreach (RaycastHit hit in hits)
            {
                // Any hit outside his own hierarchy counts as blocking; a miss with no hits counts
                // as visible.
                if (hit.transform.root != transform.root)
                {
                    lineOfSight = false;
                }
            }
            if (lineOfSight)
            {
                Debug.DrawLine(Camera.main.transform.position, transform.position, Color.green, 0.1f);
                return true;
            }
        }
        return false;
    }

    private IEnumerator DeathAnimation()
    {
        float deathTime = 3f;
        while (deathTime > 0)
        {
            deathTime -= Time.deltaTime;
            yield return null;

            // The boy dies after 3 seconds, placed back
        }

        // Cleared before deactivation so a reused instance can catch again.
        didShrink = false;

        if (onDeactivate != null)
        {
            // The spawner resets here, moving him back and hiding him.
            onDeactivate();
        }
        gameObject.SetActive(false);
    }



}
