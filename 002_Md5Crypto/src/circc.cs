/*
 * Turns a five-slot weapon wheel in 72-degree steps. Drag callbacks convert the pointer into the
 * parent rect's local space and compare successive points, and a vertical move over 0.3 units
 * starts one animated turn. The isMoving flag is set while a 0.2-second DOTween rotation runs and
 * cleared on its completion, and while it is set the drag, swipe and MoveTo calls ignore input.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class circc : MonoBehaviour
{
    public bool pp;

	private float c, d;

	public bool tur,st;
    void Start() {
		// The static instance is set in Start, so other scripts can reach it only once Start has
		// run.
		instance = this;
        tur = false;
	}
    public void OnDragStart()
    {
        if (isMoving)
        {
            return;
        }

        // A null camera is what RectTransformUtility expects for a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out currPos);
        prevPos = currPos;
    }
	private Vector2 prevPos;
	private Vector2 currPos;
	public AnimationCurve transitionCurve;
	public static  circc instance ;
    IEnumerator Move(Vector3 targetRotation, float targetTime, System.Action onFinished = null)
    {
        Vector3 startRot = transform.localEulerAngles;
        PrineRiaLog.Log("startRot " + startRot);
        // The offset is added to the current angles and a z past 360 is wrapped once, so 330 plus
        // 72 gives 402, stored as 42, and the lerp runs between the start and that wrapped value.
        Vector3 target = transform.localEulerAngles + targetRotation;
        if (target.z > 360)
        {
            target.z = target.z - 360;
        }

        PrineRiaLog.Log("startRot " + startRot);
        float mTime = 0;
        while (mTime < targetTime)
        {
            transform.localEulerAngles = Vector3.Lerp(startRot, target, transitionCurve.Evaluate(mTime / targetTime));
            mTime += Time.deltaTime;

            yield return null;
        }

        if (onFinished != null)
            onFinished();
    }

    public void OnDrag()
    {
        if (isMoving)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out currPos);
        Vector2 dir = currPos - prevPos;
        // The test is per call, so only a drag that moves more than 0.3 local units between two
        // calls turns the wheel; down gives +72 degrees, up gives -72.
        if (dir.y < -0.3f)
        {
            OnSwipeDownOrLeft();
        }
        if (dir.y > 0.3f)
        {
            OnSwipeUpOrRight();
        }
        prevPos = currPos;
    }
    public void OnEndDrag()
    {
        if (isMoving)
        {
            return;
        }
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), Input.mousePosition, null, out currPos);
        prevPos = currPos;
        isMoving = false;
    }
    private bool isMoving;
    public void OnSwipeUpOrRight()
    {
       
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        transform.DOLocalRotate(new Vector3(0, 0, -72), 0.2f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetRelative().OnComplete(() => {
            isMoving = false;
        }
        );
        AudioController.instance.playSingleAudio(AudioController.instance.WeaponChange);
    }
    public void OnSwipeDownOrLeft()
    {
        
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        transform.DOLocalRotate(new Vector3(0, 0, 72), 0.2f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetRelative().OnComplete(() => { isMoving = false; }
        );
        AudioController.instance.playSingleAudio(AudioController.instance.WeaponChange);
    }

    public void MoveTo(int targetWeapon)
    {
        if (isMoving)
        {
            return;
        }
        isMoving = true;
      
        // Unlike the swipes, this rotation is absolute: targetWeapon 2 gives z = 144 whatever the
        // current angle.
        float targetAngle = 72 * targetWeapon;
        PrineRiaLog.LogError(targetAngle);
        transform.DOLocalRotate(new Vector3(0, 0, targetAngle), 0.2f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(() => { isMoving = false; });
    }
}
