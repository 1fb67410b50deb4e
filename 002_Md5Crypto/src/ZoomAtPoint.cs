/*
 * Pinch-zooms a UI element inside a ScrollRect. When a second finger touches, the element is
 * reparented under a temporary Pivot object at the midpoint of the two touches. Each frame a scale
 * value eases toward a target set by the fingers' spread and is applied to that pivot, so the
 * content grows around the pinch point. When either touch ends, the element goes back under the
 * pivot's parent and the pivot is destroyed. The ScrollRect is off during a pinch so the drag
 * doesn't also scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomAtPoint : MonoBehaviour
{
    private RectTransform thisRectTransform;
    private Vector2 thisPivot;
    public float Smoothness = 1.0f;

    public Camera UICamera;

    private float target;    
    private float actualVal;

    private Touch touch1, touch2;
    private float zoomDelta;
    private Vector2 targetPos = Vector2.zero;
    private float currDelta, prevDelta, startDelta;

    private GameObject currPivot;
    public static ZoomAtPoint instance;
    private bool isPinchEnabled = false;
    private bool IsPivot = false;
    void Awake1()
    {
    }
    void Awake()
    {
        instance = this;
        thisRectTransform = GetComponent<RectTransform>();
        targetPos = UICamera.transform.position;
        PrineRiaLog.Log(targetPos, null);
        actualVal = 3.0f;
        target = actualVal;
        PrineRiaLog.Log(actualVal, null);
        // Integer division: a 1080-pixel screen gives 10, the change in spread in pixels needed
        // before a pinch counts as zoom.
        zoomDelta = Screen.height / 100;
    }

	public void SetActualScaleValue(float m_val){
		actualVal = m_val;
		target = actualVal;
	}

    void Update()
    {
        if (Input.touchCount > 1)
        {
            touch1 = Input.GetTouch(0);
            touch2 = Input.GetTouch(1);        
            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                transform.parent.GetComponent<ScrollRect>().enabled = false;
				
                currDelta = Vector2.Distance(touch1.position, touch2.position);
                prevDelta = currDelta;
                startDelta = currDelta;

				currPivot = CreateParent((touch1.position + touch2.position) / 2);
            }

            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                currDelta = Vector2.Distance(touch1.position, touch2.position);

                if (currDelta - startDelta > zoomDelta || currDelta - startDelta < -zoomDelta)
                {
                    // Only this frame's change is added, scaled by screen height: on a 1000-pixel
                    // screen, fingers moving 20 pixels apart raise target by 0.2.
                    target = actualVal + (currDelta - prevDelta) * 10 / Screen.height;
                    PrineRiaLog.Log(target, null);
                }
                prevDelta = currDelta;
            }

            if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Canceled || 
                touch2.phase == TouchPhase.Canceled)
            {
                // SetParent keeps the world transform, so the element stays where the pivot's
                // scale left it.
                thisRectTransform.SetParent(currPivot.transform.parent);
                Destroy(currPivot);
              
                transform.parent.GetComponent<ScrollRect>().enabled = true;

                currDelta = Vector2.Distance(touch1.position, touch2.position);
                prevDelta = currDelta;
            }
        }
        else
        {
          
            transform.parent.GetComponent<ScrollRect>().enabled = true;
        }
        // Eases toward target at a rate of Time.deltaTime * Smoothness; only actualVal is clamped
        // to 3–5, so target itself may go past that range.
        actualVal = Mathf.Lerp(actualVal, target, Time.deltaTime * Smoothness);
        actualVal = Mathf.Clamp(actualVal, 3.0f, 5.0f);

       
        if(currPivot != null)
        {          
            currPivot.transform.localScale = new Vector3(actualVal, actualVal, actualVal); 
        }

    }

    GameObject CreateParent(Vector2 screenpos)
    {
        Vector3 pos = Vector2.zero;
        // Converts the touch midpoint to a world point on this rect's plane so the pivot sits
        // under the fingers.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(thisRectTransform,screenpos,UICamera,out pos);
		GameObject newPivot = new GameObject("Pivot");
        newPivot.transform.position = pos;      
        newPivot.transform.parent = transform.parent;
		newPivot.transform.localScale = new Vector3(actualVal, actualVal, actualVal);
        // Attached after the pivot is placed and scaled; because SetParent keeps the world
        // transform, later pivot scaling zooms the element around this point.
        thisRectTransform.SetParent(newPivot.transform);
		return newPivot;
    }
    void SetPivot(Vector2 m_Position)
    {
        Vector2 localPoint = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(thisRectTransform, m_Position, UICamera, out localPoint);
        // Turns the local point into a 0–1 fraction of the rect, the form RectTransform.pivot
        // uses.
        localPoint = Rect.PointToNormalized(thisRectTransform.rect, localPoint);

        PrineRiaLog.Log(localPoint, null);

        setPivot(thisRectTransform, localPoint);
    }

    void setPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null)
        {
            return;
        }        
        Rect rect = rectTransform.rect;
        var size = rect.size;        
        var deltaPivot = rectTransform.pivot - pivot;
        // Moves the pivot without moving the rect: a 200x100 rect going from pivot (0.5,0.5) to
        // (0,0) gives (100,50), which is subtracted from localPosition.
        var deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        PrineRiaLog.Log(deltaPosition, null);
              
        rectTransform.pivot = pivot;      
        rectTransform.localPosition -= deltaPosition;
    }

    void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
    {
        float multiplier = (1.0f / UICamera.orthographicSize * amount);
        transform.position += (zoomTowards - transform.position) * multiplier;
    }
}
