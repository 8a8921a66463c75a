using UnityEngine;

public class NastySpawner : MonoBehaviour
{
    public GameObject myBoyPrefab;
    private GameObject myBoy;
    private float spawnTimer = 3f;
    private int layermask;
    private bool didSpawn;
    // Start is called before the first frame update
    void Start()
    {
        layermask = LayerMask.GetMask("Default");
        myBoy = Instantiate(myBoyPrefab);
        // One instance is created and reused; deactivation triggers a reset.
        myBoy.GetComponent<NastyLittleMan>().onDeactivate = () => { SceneReset(); };

        SceneReset();
    }

    // Update is called once per frame
    void Update()
    {
        // Countdown only advances while the spawn point is out of horizontal view yet has clear
        // line of sight.
        if (TestSpawn() && !didSpawn)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer < 0)
            {
                didSpawn = true;
                Debug.Log("Boy spawned!");
                myBoy.SetActive(true);
            }
        }
    }

    public void SceneReset()
    {
        myBoy.transform.position = transform.position;
        myBoy.SetActive(false);
        myBoy.GetComponent<NastyLittleMan>().Reset();
        // 1 to 6 seconds of qualifying time before appearing.
        spawnTimer = Random.Range(1f, 6f);
        didSpawn = false;
    }

    private bool TestSpawn()
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        // Negated view test: behind the camera or off the sides of the screen.
        if (!(pos.z > 0 && pos.x > 0f && pos.x < 1f)) // only when the spawn point is outside the view
        {
            // now cast a ray

            Vector3 startpos = Camera.main.transform.position;
            Vector3 dir = transform.position - Camera.main.transform.position;
            RaycastHit[] hits = Physics.RaycastAll(startpos, dir.normalized, Vector3.Distance(transform.position, Camera.main.transform.position), layermask);
            // every collider that we hit now must have the same root. If its the boy, then that wont matter. Else, no line of sight
            bool lineOfSight = true;
            foreach (RaycastHit hit in hits)
            {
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
}
