using UnityEngine;
using UnityEngine.UI;

public class WOFBlink : MonoBehaviour
{
    public float BlinkTime = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        CancelInvoke();
        // Blink is called by name, so renaming it stops the toggle. The first toggle comes after
        // one BlinkTime.
        InvokeRepeating("Blink", BlinkTime, BlinkTime);
    }
    void Blink()
    {
        bool wasShown = GetComponent<Image>().enabled;
        GetComponent<Image>().enabled = !wasShown;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
