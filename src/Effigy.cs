/*
 * Drives one collectible piece. It bobs at its spawn point until the player comes within one unit
 * on the ground plane, then it is carried. When placed, it snaps to the pose it had when the scene
 * began and activates the next piece in the chain. SceneReset restores the spawn state and the
 * scene objects that it toggled.
 */
using UnityEngine;

public class Effigy : MonoBehaviour
{
    private PlayerController _player;
    public Transform spawnPosition;
    public Quaternion altarRotation;
    private Vector3 altarPosition;
    private bool placed;
    private bool isHeld;

    public GameObject nextEffigy;
    public GameObject flareEffect;
    public bool isFirstEffigy;
    private float frequency = 3f;
    private float phase;

    public GameObject[] toggleActives;
    private bool[] originalStates;
    public GameObject[] toggleWhenPickedUp;

    private void Awake()
    {
        _player = FindObjectOfType<PlayerController>();
    }

    void Start()
    {
        // The pose set in the scene is kept as the altar pose, because SceneReset then moves the
        // piece to spawnPosition.
        altarPosition = transform.position;
        altarRotation = transform.rotation;

        // Records each toggled object's starting active state once, before SceneReset reapplies
        // them.
        originalStates = new bool[toggleActives.Length];
        for (int i = 0; i < toggleActives.Length; i++)
        {
            originalStates[i] = toggleActives[i].activeInHierarchy;
        }

        SceneReset();
    }

    public bool IsPlaced()
    {
        return placed;
    }

    public void SceneReset()
    {
        // A picked-up effigy switches its toggleWhenPickedUp objects back to how they were before.
        if (isHeld)
        {
            foreach (GameObject obj in toggleWhenPickedUp)
            {
                obj.SetActive(!obj.activeInHierarchy);
            }
        }
        placed = false;
        isHeld = false;
        transform.position = spawnPosition.position;
        flareEffect.SetActive(true);
        // Only the first piece stays active; each later one waits until MoveToAltar on the
        // previous piece activates it.
        if (!isFirstEffigy)
        {
            gameObject.SetActive(false);
        }

        for (int i = 0; i < toggleActives.Length; i++)
        {
            toggleActives[i].SetActive(originalStates[i]);
        }
    }

    public void ToggleStates()
    {
        for(int i = 0; i < toggleActives.Length; i++)
        {
            toggleActives[i].SetActive(!originalStates[i]);
        }

        foreach (GameObject obj in toggleWhenPickedUp)
        {
            // Inverting the current state lets SceneReset invert it again to undo the pickup.
            obj.SetActive(!obj.activeInHierarchy);
        }
    }

    public void MoveToAltar()
    {
        transform.position = altarPosition;
        transform.rotation = altarRotation;
        placed = true;
        if (nextEffigy != null)
        {
            nextEffigy.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (placed || isHeld)
        {
            return;
        }

        // Height is ignored, so any position within a one-unit radius around the piece picks it
        // up.
        if (Vector3.Distance(EffigyHandling.xz(transform.position), EffigyHandling.xz(_player.transform.position)) < 1f)
        {
            ToggleStates();
            isHeld = true;
            flareEffect.SetActive(false);
            _player.SendMessage("DoEffigyPickup", this);
        }

        // On the pickup frame execution still falls through to the bob; later frames return early.
        phase += frequency * Time.deltaTime;

        float phasePos = Mathf.Sin(phase) * 0.1f;
        transform.position = spawnPosition.position + (Vector3.up * phasePos);
    }
}
