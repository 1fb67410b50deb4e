/*
 * Swings blend shape 0's weight up to 120 and back to 0, over and over, while holding shape 1 at
 * 500.
 */
using UnityEngine;

public class TreeMov : MonoBehaviour
{
    int weight = 0;
    public bool up, down;
    int speed = 2;
    // Start is called before the first frame update
    void Start()
    {
        up = true;
        down = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (up)
        {
            // CeilToInt rounds any positive step up to a whole unit, so with frames under half a
            // second the weight moves 1 per frame. The cycle length therefore follows the frame
            // count rather than elapsed time.
            weight += Mathf.CeilToInt(Time.deltaTime* speed);
            if (weight >= 120)
            {
                up = false;
                down = true;
            }
        }
        if (down)
        {
            weight -= Mathf.CeilToInt(Time.deltaTime* speed);
            if (weight <= 0)
            {
                up = true;
                down = false;
            }
        }

        GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, weight);
        GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1, 500);



    }
}
