using System;
using System.Linq;
using UnityEngine;

public class EffigyHandling : MonoBehaviour
{
    // Pointer to the hand object
    private Transform _hand;

    // The currently held effigy
    private Effigy currentEffigy = null;

    private Transform _altar;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a child named "Hand" under the main camera and an object named "Altar", else
        // later use throws.
        _hand = Camera.main.transform.Find("Hand");
        _altar = GameObject.Find("Altar").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // If there is an effigy held, try moving it to the altar
        if ((currentEffigy != null) && (Vector3.Distance(xz(transform.position), xz(_altar.position))) < 1f)
        {
            // Placement needs the player within 1 horizontal unit of the altar while holding an
            // effigy.
            currentEffigy.MoveToAltar();
            currentEffigy = null;

            // We won! theres no way for the count to be this low unless theyre all done
            if (AllEffigysPlaced())
            {
                FindObjectOfType<PlayerController>().MessageWin();
            }
        }
    }

    private static bool AllEffigysPlaced()
    {
        // Inactive effigies are not found, so this counts only active ones; it is true when every
        // active effigy reports placed.
        return FindObjectsOfType<Effigy>().Count(obj => !obj.IsPlaced()) == 0;
    }

    public static Vector3 xz(Vector3 input)
    {
        return new Vector3(input.x, 0, input.z);
    }

    public void SceneReset()
    {
        currentEffigy = null;
    }

    // We have picked up an effigy
    public void DoEffigyPickup(Effigy other)
    {
        // Ignores pickups while already holding one.
        if (currentEffigy == null)
        {
            currentEffigy = other;
        }
    }

    // To improve sync with view, the update function

    public void ManualLateUpdate()
    {
        // If we have an item, move it to the position and rotation of the hand
        if (currentEffigy == null)
        {
            return;
        }

        // Called after the camera moves so the held effigy does not lag a frame behind the view.
        currentEffigy.transform.position = _hand.position;
        currentEffigy.transform.rotation = Camera.main.transform.rotation;
    }
}
