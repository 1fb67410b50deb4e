using UnityEngine;

public class SizeSample : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Scales the object by 80 to 100 percent of its authored size, once at spawn.
        transform.localScale = Random.Range(0.8f, 1f) * transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
