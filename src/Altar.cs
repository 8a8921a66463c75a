/*
 * Gathers every active Effigy in the scene when it wakes, and resets each one in turn whenever
 * SceneReset is called.
 */
using UnityEngine;


public class Altar : MonoBehaviour
{
    private Effigy[] effigies;

    public void SceneReset()
    {
        foreach(Effigy obj in effigies)
        {
            obj.SceneReset();
        }
    }

    private void Awake()
    {
        effigies = FindObjectsOfType<Effigy>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
