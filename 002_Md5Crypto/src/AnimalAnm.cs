/*
 * Scatters a group of animals. Start caches children 0 to 6 of AnimalGrp as rabbits and children 7
 * to 14 as birds, along with their start positions. Pressing A, or calling Rabbie and Birdiee,
 * gives each animal one of eight random yaw headings 45° apart, plays its Animation and sets the
 * group's run flag. While a flag is set, Update moves every rabbit forward and every bird up and
 * back along its own axes. When the frame counter reaches 800, it puts the group back where it
 * started and stops the animations. AnimalGrp needs at least 15 children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimalAnm : MonoBehaviour
{

    public GameObject AnimalGrp;

    /// <summary>
    /// Start appends to these lists, so indices 0 to 6 of Rabbit and 0 to 7 of Bird point at
    /// AnimalGrp's children only when the lists start empty.
    /// </summary>
    public List<GameObject> Rabbit = new List<GameObject>();

    public List<Vector3> RabbitPos = new List<Vector3>();

    public List<GameObject> Bird = new List<GameObject>();

    public List<Vector3> BirdPos = new List<Vector3>();

    /// <summary>
    /// Keeps the last direction drawn for a rabbit and is overwritten on each call.
    /// </summary>
    private int dirInt;

    private int dirIntBird;

    public bool RabitRun;

    public bool BirdRun;

    /// <summary>
    /// Speed in units per second: 65 moves about 1.08 units per frame at 60 fps.
    /// </summary>
    public float speedRun = 65;

    public float speedRunBird = 20;

    private float TimePass;

    private float TimePassBird;

    /// <summary>
    /// Set in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static AnimalAnm inst;

    private void Awake()
    {
        inst = this;
    }


    void Start()
    {
        RabitRun = false;

        BirdRun = false;

        for (int i = 0; i <= 6; i++)
        {
            GameObject childRabbit = AnimalGrp.transform.GetChild(i).gameObject;

            Rabbit.Add(childRabbit);
            Vector3 ChildrabbitPos = childRabbit.transform.position;
            RabbitPos.Add(ChildrabbitPos);
        }
        for (int i = 7; i <= 14; i++)
        {
            GameObject childBird = AnimalGrp.transform.GetChild(i).gameObject;
            Bird.Add(childBird);
            Vector3 ChildBirdPos = childBird.transform.position;
            BirdPos.Add(ChildBirdPos);
        }
    }
    void Update()
    {

        // Key A starts both groups at once.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Rabbie();
            Birdiee();
        }

        if (RabitRun == true)
        {
            // The timer is rounded up every frame, so any positive frame time adds one: 0 becomes
            // 0.016 and then 1, and 1.016 becomes 2. The limit of 800 therefore counts frames, not
            // seconds.
            TimePass += Time.deltaTime;
            TimePass = Mathf.CeilToInt(TimePass);

            // Translate works in local space by default, so each rabbit runs along the heading
            // getRandNum gave it.
            Rabbit[0].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[1].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[2].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[3].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[4].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[5].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);
            Rabbit[6].transform.Translate(Vector3.forward * speedRun * Time.deltaTime);

            // On reset, every rabbit goes back to its cached position and its animation stops.
            if (TimePass >= 800f)
            {
                RabitRun = false;

                for (int i = 0; i <= 6; i++)
                {
                    Rabbit[i].transform.position = RabbitPos[i];
                    Rabbit[i].GetComponent<Animation>().Stop();
                    Quaternion ngl = Rabbit[i].transform.rotation;
                    ngl.y = 0;
                    Rabbit[i].transform.rotation = ngl;
                    TimePass = 0;
                }
            }
        }

        if (BirdRun == true)
        {
            TimePassBird += Time.deltaTime;
            TimePassBird = Mathf.CeilToInt(TimePassBird);

            // Two local moves each frame make a bird climb and move opposite its heading at equal
            // rates, for a combined speed of about 1.41 × speedRunBird.
            Bird[0].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[0].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[1].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[1].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[2].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[2].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[3].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[3].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[4].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[4].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[5].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[5].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[6].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[6].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);
            Bird[7].transform.Translate(Vector3.up * speedRunBird * Time.deltaTime);
            Bird[7].transform.Translate(Vector3.back * speedRunBird * Time.deltaTime);

            if (TimePassBird >= 800f)
            {
                BirdRun = false;

                TimePassBird = 0;
                // Resets all eight birds, matching indices 0 to 7 in Birdiee.
                for (int i = 0; i <= 7; i++)
                {
                    Bird[i].transform.position = BirdPos[i];
                    Bird[i].GetComponent<Animation>().Stop();
                    Quaternion ngl = Bird[i].transform.rotation;
                    ngl.y = 0;
                    Bird[i].transform.rotation = ngl;
                }
            }
        }
    }

    public void Rabbie()
    {
        for (int i = 0; i <= 6; i++)
        {
            getRandNum(Rabbit[i]);
        }
    }
    public void Birdiee()
    {
        for (int i = 0; i <= 7; i++)
        {
            getRandNumBird(Bird[i]);
        }
    }

    public void getRandNum(GameObject childRabbit)
    {
        // Every call draws from the engine's one generator, so animals sent off in the same frame
        // still head different ways. Range(1, 9) returns 1 to 8 inclusive, so every branch below
        // is reachable.
        dirInt = UnityEngine.Random.Range(1, 9);

        // The headings follow (dirInt − 1) × 45°, so a draw of 3 gives 90°. Each branch replaces
        // the whole rotation with a pure yaw.
        float bcklft = 0;
        float lft = 45;
        float frntclft = 90;
        float frnt = 135;
        float frntcrt = 180;
        float crt = 225;
        float bckcrt = 270;
        float bck = 315;

        if (dirInt == 1)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, bcklft, 0));
        }
        else if (dirInt == 2)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, lft, 0));

        }
        else if (dirInt == 3)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, frntclft, 0));

        }
        else if (dirInt == 4)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, frnt, 0));

        }
        else if (dirInt == 5)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, frntcrt, 0));

        }
        else if (dirInt == 6)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, crt, 0));

        }
        else if (dirInt == 7)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, bckcrt, 0));
        }
        else if (dirInt == 8)
        {
            childRabbit.transform.rotation = Quaternion.Euler(new Vector3(0, bck, 0));
        }
        // RabieeRun sets the shared flag, so the first call already lets Update move all seven
        // rabbits, including ones not yet turned.
        childRabbit.GetComponent<Animation>().Play();
        RabieeRun();
    }

    public void RabieeRun()
    {
        RabitRun = true;

    }

    /// <summary>
    /// Stops rabbit movement but keeps positions and TimePass, so the next run goes on from where
    /// the counter stopped.
    /// </summary>
    public void RabieeRunfl()
    {
        RabitRun = false;

    }

    /// <summary>
    /// Uses the same eight-way mapping as getRandNum and logs the value it draws.
    /// </summary>
    public void getRandNumBird(GameObject childBird)
    {
        dirIntBird = UnityEngine.Random.Range(1, 9);
        PrineRiaLog.Log(dirIntBird, null);
        float bcklft = 0;
        float lft = 45;
        float frntclft = 90;
        float frnt = 135;
        float frntcrt = 180;
        float crt = 225;
        float bckcrt = 270;
        float bck = 315;

        if (dirIntBird == 1)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, bcklft, 0));
        }
        else if (dirIntBird == 2)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, lft, 0));

        }
        else if (dirIntBird == 3)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, frntclft, 0));

        }
        else if (dirIntBird == 4)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, frnt, 0));

        }
        else if (dirIntBird == 5)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, frntcrt, 0));
        }
        else if (dirIntBird == 6)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, crt, 0));
        }
        else if (dirIntBird == 7)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, bckcrt, 0));
        }
        else if (dirIntBird == 8)
        {
            childBird.transform.rotation = Quaternion.Euler(new Vector3(0, bck, 0));

        }
        childBird.GetComponent<Animation>().Play();

        // Sets the bird flag directly instead of going through a helper like RabieeRun.
        BirdRun = true;

    }
}
