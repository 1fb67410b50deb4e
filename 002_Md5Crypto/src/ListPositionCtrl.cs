/*
 * Moves a list of ListBox objects in fixed steps in response to swipes. Each frame, unless
 * controlByButton is set, Update reads the mouse or the first touch and maps it to a world point
 * on the plane at canvasDistance. It then divides that point by this object's scale. When the
 * vertical change between two frames passes 10 units, OnSwipeUp or OnSwipeDown moves every box by
 * movementDelta over 0.3 seconds, and isMoving blocks input until a box's callback clears it.
 * Start works out the canvas extent, unit spacing and bounds that the public properties expose.
 * The case methods load box IDs and redo that work half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ListPositionCtrl : MonoBehaviour {

	/// <summary>
	/// Awake overwrites this, so it refers to the most recently woken instance.
	/// </summary>
	public static ListPositionCtrl Instance;

	//-----
	public bool controlByButton ;
	/// <summary>
	/// Chooses between a shorter slide that then requests centring and a plain slide of twice that
	/// length.
	/// </summary>
	public bool alignToCenter;
	/// <summary>
	/// Set to true after an aligning slide and cleared by alignToCenterSlide.
	/// </summary>
	[HideInInspector]
	public bool needToAlignToCenter;

	public ListBox[] listBoxes;
	public Button[] buttons;
	/// <summary>
	/// The depth passed to every ScreenToWorldPoint call, so the canvas corners and pointer
	/// positions all lie on one plane.
	/// </summary>
	public float canvasDistance= 100f;
	/// <summary>
	/// Unit spacing is the canvas half-extent divided by this. A half-height of 40 with the default
	/// 2 gives a unit of 20.
	/// </summary>
	public float divideFactor = 2;
	/// <summary>
	/// Base frame count handed to setSlidingDistance. Fast slides double it and aligning slides
	/// halve it.
	/// </summary>
	public int slidingFrames = 35;
	[Range(0f, 1f)]
	public float slidingFactor = 0.2f;
	[Range(-1f, 1f)]
	public float angularity = 0.3f;

	public float scaleFactor = 0.32f;
	//-----

	// UI attribute only
	public Direction direction;

	// It is checker, who are we ? normal PC??
	private bool _isTouchingDevice;


	//-----
	//Liner's version
	// No Z-axis
	private Vector2 _canvasMaxPos_L;	// position vector of canvas' border corner, use canvasDistance to find it.
	private Vector2 _unitPos_L;	// position vector of one listBox (inclide blank)
	private Vector2 _lowerBoundPos_L;	// the acceptable lowest position vector of listBoxes.
	private Vector2 _upperBoundPos_L;	// the acceptable upper position vector of listBoxes.
	private Vector2 _shiftBoundPos_L;	// the acceptable shift distance of pane, use as threshold.


	//Local varieble
	// To check whether this is click or not.
	private Vector3 _startInputPos_L;

	// position and distance vector.
	private Vector3 _lastInputPos_L;
	/// <summary>
	/// Pointer position this frame, in the same scaled world units as _lastInputPos_L.
	/// </summary>
	private Vector3 _currentInputPos_L;
	/// <summary>
	/// Change between two consecutive frames. Its y component is tested against ±10 to detect a
	/// swipe.
	/// </summary>
	private Vector3 _deltaInputPos_L;


	// Num of sliding frames.
	private int _numofSlideFrames;


	// ListBoxes' movement is controled by this curve
	public AnimationCurve slidingCurve;
	public AnimationCurve transitionCurve;
	//-----

	public Vector2 canvasMaxPos_L
	{ get{ return _canvasMaxPos_L;} }


	/// <summary>
	/// This and the other properties return the values computed in Start or resetFunction. They
	/// read zero before Start runs.
	/// </summary>
	public Vector2 unitPos_L
	{ get{ return _unitPos_L;} }


	public Vector2 lowerBoundPos_L
	{ get{ return _lowerBoundPos_L;} }


	public Vector2 upperBoundPos_L
	{ get{ return _upperBoundPos_L;} }


	public Vector2 shiftBoundPos_L
	{ get{ return _shiftBoundPos_L;} }

	/// <summary>
	/// Only Android selects touch input. Every other platform keeps the default false and takes the
	/// mouse path.
	/// </summary>
	void Awake()
	{
		Instance = this;
		switch (Application.platform) 
		{
			case RuntimePlatform.WindowsEditor:
				_isTouchingDevice = false;
			break;

			case RuntimePlatform.Android:
				_isTouchingDevice = true;
			break;
		}
	}

	int temp;
	int count2;

	/// <summary>
	/// Clearing controlByButton lets Update resume reading pointer input. EndClickClick sets it
	/// again, so input is ignored.
	/// </summary>
	public void StartClick(){
		controlByButton = false;
	}
	public void EndClickClick(){
		controlByButton = true;
	}
	/// <summary>
	/// Converts the world distance between the screen corners into a half-extent in the parent's
	/// local units, then derives the spacing and bounds from the box count.
	/// </summary>
	void Start () 
	{
		//Liner's version
		_canvasMaxPos_L = (Vector2)(Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, canvasDistance)) 
			- Camera.main.ScreenToWorldPoint(new Vector3(0, 0, canvasDistance)));

		//Enhancement for position.
		_canvasMaxPos_L = new Vector2(_canvasMaxPos_L.x / (2.0f * transform.parent.lossyScale.x), _canvasMaxPos_L.y / ( 2.0f * transform.parent.lossyScale.y));

		// Example: a half-extent of (60, 40) with divideFactor 2 gives a unit of (30, 20).
		_unitPos_L = _canvasMaxPos_L / divideFactor;

		//one extra unit for bounds
		_lowerBoundPos_L = _unitPos_L * (-1 * listBoxes.Length / 2 - 1);
		// C# integer division truncates toward zero, so 5 boxes give -5/2 = -2 and +2. The bounds
		// become -3 and +3 units, one unit beyond the outermost box on each side.
		_upperBoundPos_L = _unitPos_L * (listBoxes.Length / 2 + 1);
		//1/3 for shiftBound
		_shiftBoundPos_L = _unitPos_L * 0.3f;

		// For an even count the bounds move in by half a unit. With 4 boxes, ±3 units becomes
		// ±2.5, so the slots sit at half-unit offsets around zero.
		if ((listBoxes.Length & 1) == 0) 
		{
			//to locate all position by even number
			_lowerBoundPos_L += _unitPos_L / 2;
			_upperBoundPos_L -= _unitPos_L / 2;
		}

		{
			// A wide screen such as 16:9 (about 1.78) uses an offset of 11. A 4:3 screen (about
			// 1.33) uses 14.
			float aspect = (float)Screen.width / (float)Screen.height;
			float offset = aspect > 1.5f ? 11 : 14;
			// Replaces any value set in the inspector. Example: 5 boxes with unit.y 20 give a
			// lower bound of -60, and |-60 × 2 / 5| = 24. Subtracting 11 leaves 13.
			movementDelta = Mathf.Abs(_lowerBoundPos_L.y * 2f / listBoxes.Length) - offset;
		}
	}

	/// <summary>
	/// Repeats Start's bound calculation without touching movementDelta, then calls resetObj on
	/// every box. Invoke calls it by name, so renaming it breaks the case methods.
	/// </summary>
	private void resetFunction(){
		//Liner's version
		_canvasMaxPos_L = (Vector2)(Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight, canvasDistance)) 
			- Camera.main.ScreenToWorldPoint(new Vector3(0, 0, canvasDistance)));

		//Enhancement for position.
		_canvasMaxPos_L = new Vector2(_canvasMaxPos_L.x / (2.0f * transform.parent.lossyScale.x), _canvasMaxPos_L.y / ( 2.0f * transform.parent.lossyScale.y));

		_unitPos_L = _canvasMaxPos_L / divideFactor;

		//one extra unit for bounds
		_lowerBoundPos_L = _unitPos_L * (-1 * listBoxes.Length / 2 - 1);
		_upperBoundPos_L = _unitPos_L * (listBoxes.Length / 2 + 1);
		//1/3 for shiftBound
		_shiftBoundPos_L = _unitPos_L * 0.3f;

		if ((listBoxes.Length & 1) == 0) 
		{
			//to locate all position by even number
			_lowerBoundPos_L += _unitPos_L / 2;
			_upperBoundPos_L -= _unitPos_L / 2;
		}

		for (int i = 0; i < listBoxes.Length; ++i) 
		{
			listBoxes[i].resetObj();
		}
	}
	/// <summary>
	/// Copies IDs into the boxes by matching index. The source list must not be longer than
	/// listBoxes, or indexing throws. A shorter list leaves the remaining boxes' IDs unchanged.
	/// </summary>
	public void firstCase(){
		for (int i = 0; i < weaponActivation.instance.firstCase.Count; ++i) 
		{
			listBoxes[i].listBoxID = weaponActivation.instance.firstCase[i];

		}
		// The reset runs 0.5 seconds later in scaled time, after the new IDs are in place.
		Invoke("resetFunction",0.5f);
	}
	/// <summary>
	/// Same as firstCase, reading the secondCase list.
	/// </summary>
	public void secondCase(){
		for (int i = 0; i < weaponActivation.instance.secondCase.Count; ++i) 
		{
			listBoxes[i].listBoxID = weaponActivation.instance.secondCase[i];
		}
		Invoke("resetFunction",0.5f);
	}
	/// <summary>
	/// Same as firstCase, reading the thirdCase list.
	/// </summary>
	public void thirdCase(){
		for (int i = 0; i < weaponActivation.instance.thirdCase.Count; ++i) 
		{
			listBoxes[i].listBoxID = weaponActivation.instance.thirdCase[i];
		}
		Invoke("resetFunction",0.5f);
	}
	/// <summary>
	/// Same as firstCase, reading the fourthCase list.
	/// </summary>
	public void fourthCase(){
		for (int i = 0; i < weaponActivation.instance.fourthCase.Count; ++i) 
		{
			listBoxes[i].listBoxID = weaponActivation.instance.fourthCase[i];
		}
		Invoke("resetFunction",0.5f);
	}
	/// <summary>
	/// Same as firstCase, reading the fifthCase list.
	/// </summary>
	public void fifthCase(){
		for (int i = 0; i < weaponActivation.instance.fifthCase.Count; ++i) 
		{
			listBoxes[i].listBoxID = weaponActivation.instance.fifthCase[i];
		}
		Invoke("resetFunction",0.5f);
	}
    int count1 =12;
    /// <summary>
    /// Vertical distance moved per swipe, set in Start.
    /// </summary>
    public float movementDelta = 0;
    GameObject obj;
    /// <summary>
    /// Set and cleared by ButtonSelect and ButtonDeselect. Swipe detection needs it, but recording
    /// the press start does not.
    /// </summary>
    bool isClick;
    /// <summary>
    /// True from the start of a swipe until the first box's movement callback runs. The input
    /// readers return early while it is true.
    /// </summary>
    bool isMoving;
	// Update is called once per frame
	void Update () 
	{
        // While controlByButton is true, no pointer input is read at all.
        if (!controlByButton)
        {
            if (_isTouchingDevice == false)
            {
                storeMousePosition();
            }
            else
            {
                storeFingerPosition();
            }
        }
	}

    public void ButtonSelect()
    {
        isClick = true;
    }
    public void ButtonDeselect()
    {
        isClick = false;
    }

    public void OnSwipeUp()
    {
        isMoving = true;
        PrineRiaLog.Log("Swipe Up");
        PrineRiaLog.Log("Count1:" + count1);
        foreach (ListBox lb in listBoxes)
        {
            // Each box runs the move on its own coroutine. Any box finishing clears isMoving, so
            // input can resume before the others finish.
            lb.StartCoroutine(lb.updatePositionExplicitly(new Vector3(0, movementDelta*-1, 0), 0.3f, () =>{
                isMoving = false;
            }));
        }
		// Plays once per swipe, however many boxes there are.
		AudioController.instance.playSingleAudio (AudioController.instance.PalletShuffle, 1.0f);    
    }
	public void SetPos(){
	}
    /// <summary>
    /// Mirror of OnSwipeUp, moving every box up by +movementDelta.
    /// </summary>
    public void OnSwipeDown()
    {
        isMoving = true;
        foreach (ListBox lb in listBoxes)
        {
            lb.StartCoroutine(lb.updatePositionExplicitly(new Vector3(0, movementDelta, 0), 0.3f, () => {
                isMoving = false;
            }));
        }
		AudioController.instance.playSingleAudio (AudioController.instance.PalletShuffle, 1.0f);
        PrineRiaLog.Log("Swipe Down");
    }
    private void storeMousePosition()
	{
        // Ignores the press as well as the drag while a swipe move is running.
        if (isMoving) return;

        if (Input.GetMouseButtonDown(0))
        {
            // update last input position.
            _lastInputPos_L = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));
            // Dividing by this object's lossyScale component by component expresses the point in
            // its own unscaled units. A zero scale component would give infinity.
            _lastInputPos_L = divideComponent(_lastInputPos_L, transform.lossyScale);

            _startInputPos_L = _lastInputPos_L;

            _numofSlideFrames = 0;

            foreach (ListBox lb in listBoxes)
            {
                // A new press stops every box's continued sliding.
                lb.keepSliding = false;
            }

        }

        if(isClick)
		if (Input.GetMouseButton(0))
		{
			_currentInputPos_L = 
					Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, canvasDistance));
			_currentInputPos_L = divideComponent(_currentInputPos_L, transform.lossyScale);

			//calculate the delta in two frames.
			_deltaInputPos_L = _currentInputPos_L - _lastInputPos_L;

            // Example: the pointer drops 12 units in one frame, so the delta is -12 and OnSwipeUp
            // runs. The next frames then return early on isMoving.
            if (_deltaInputPos_L.y < -10)
            {
                OnSwipeUp();
            }
            if (_deltaInputPos_L.y > 10)
            {
                OnSwipeDown();
            }
			//update last point
			_lastInputPos_L = _currentInputPos_L;

			// Counts held frames so isFastSliding can tell a quick flick from a slow drag.
			_numofSlideFrames ++;
		}
	}


    // for mobile, only one finger, i dont care about zoom whatever so on.
    private void storeFingerPosition()
	{
        // Only the first touch is used. With no touches the method returns before GetTouch, which
        // would otherwise be out of range.
        if (isMoving || Input.touchCount < 1) return;

			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began)
			{
				// update last input position.
				_lastInputPos_L = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, 
					Input.GetTouch(0).position.y, canvasDistance));
			_lastInputPos_L = divideComponent(_lastInputPos_L, transform.lossyScale);
				_startInputPos_L = _lastInputPos_L;

				_numofSlideFrames = 0;

				foreach (ListBox lb in listBoxes) 
				{
					lb.keepSliding = false;
				}

			}

		if(isClick)
        {
			Touch nowTouch = Input.GetTouch(0);

			// Stationary frames skip this block and leave the last position unchanged. The next
			// delta therefore spans back to the last frame the finger moved.
			if (nowTouch.phase == TouchPhase.Moved)
			{
				_currentInputPos_L = 
					Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, canvasDistance));
			_currentInputPos_L = divideComponent(_currentInputPos_L, transform.lossyScale);

				//calculate the delta in two frames.
				_deltaInputPos_L = _currentInputPos_L - _lastInputPos_L;

                if (_deltaInputPos_L.y < -10)
                {
                    OnSwipeUp();
                }
                if (_deltaInputPos_L.y > 10)
                {
                    OnSwipeDown();
                }
                //update last point
                _lastInputPos_L = _currentInputPos_L;

				// Counts only frames in which the finger moved.
				_numofSlideFrames ++;
			}
        }
	}

	//this method is only for development.
	private void setSlidingEffect()
	{
        PrineRiaLog.Log("button up");
		Vector3 distance = _deltaInputPos_L;

		// Total displacement since the press, as opposed to the last per-frame delta held in
		// distance.
		Vector3 swipeDirection = _lastInputPos_L - _startInputPos_L;

		bool isFastSlide = isFastSliding(_numofSlideFrames, swipeDirection);

		if (isFastSlide) 
		{
			// A fast slide carries five times the last frame's delta.
			distance *= 5;
		}

        PrineRiaLog.Log("Alinging");
		if (alignToCenter) 
		{
			foreach (ListBox lb in listBoxes) 
			{
				// With the default 35, a fast slide takes 35 frames and a normal one 17, since
				// integer division drops the remainder.
				lb.setSlidingDistance(distance, isFastSlide ? slidingFrames : slidingFrames/ 2 );
			}
			needToAlignToCenter = true;
		}
		else
		{
			foreach (ListBox lb in listBoxes) 
			{
				// With the default 35, a fast slide takes 70 frames and a normal one 35.
				lb.setSlidingDistance(distance, isFastSlide ? slidingFrames * 2 : slidingFrames );
			}
		}
	}

	/// <summary>
	/// A slide is fast when it lasted under 15 frames and covered more than two-thirds of the
	/// canvas half-extent along the list direction. Example: a half-height of 60 gives a threshold
	/// of 40, so a 45-unit swipe in 10 frames counts as fast.
	/// </summary>
	private bool isFastSliding(int frames, Vector3 distance)
	{
		if (frames < 15) 
		{
			switch (direction) 
			{
			case Direction.HORIZONTAL:
				if (Mathf.Abs (distance.x) > _canvasMaxPos_L.x * 2/3) 
				{
					return true;
				} 
				else
				{
					return false;
				}

			case Direction.VERTICAL:
				if (Mathf.Abs (distance.y) > _canvasMaxPos_L.y * 2/3) 
				{
					return true;
				} 
				else
				{
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Slides every box by the same offset, bringing the box nearest the origin to zero over half
	/// of slidingFrames.
	/// </summary>
	public void alignToCenterSlide()
	{
		Vector3 distance = findDeltaPositionToCenter();

		foreach (ListBox lb in listBoxes) 
		{
			lb.setSlidingDistance (distance, slidingFrames/2);
		}

		needToAlignToCenter = false;
	}

	/// <summary>
	/// Returns the negated local coordinate of the box nearest zero. Boxes at y 30, -10 and 50
	/// yield (0, 10, 0). The comparison is strict, so on a tie the first box in the array wins.
	/// </summary>
	private Vector3 findDeltaPositionToCenter()
	{
		float min = float.PositiveInfinity;
		float tempDistanceCal;
		switch (direction) 
		{
			case Direction.VERTICAL:
			{	
				foreach (ListBox lb in listBoxes) 
				{
					//this calculation is for RectTransform and its actually reversed.
					Vector3 pos = lb.transform.localPosition;
					tempDistanceCal = - pos.y;

					if (Mathf.Abs (tempDistanceCal) < Mathf.Abs (min)) 
					{
						min = tempDistanceCal;
					}
				}

				return new Vector3 (0, min, 0);
			}

			case Direction.HORIZONTAL:
			{
				foreach (ListBox lb in listBoxes) 
				{
					//this calculation is for RectTransform and its actually reversed.
					tempDistanceCal = -lb.transform.localPosition.x;

					if (Mathf.Abs (tempDistanceCal) < Mathf.Abs (min))
					{
						min = tempDistanceCal;
					}
				}

				return new Vector3 (min, 0, 0);
			}
		}
		// Reached only when direction holds a value other than the two enum members.
		return Vector3.zero;
	}

	private Vector3 divideComponent(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
	}

	/// <summary>
	/// VERTICAL is 0, so a field left at its default means vertical.
	/// </summary>
	public enum Direction
	{
		VERTICAL = 0, HORIZONTAL = 1
	}

	/// <summary>
	/// Steps every box one unit forward. lastContent passes false to step one unit back.
	/// </summary>
	public void nextContent()
	{
		foreach (ListBox lb in listBoxes) 
		{
			lb.unitMove(1 , true);
		}
	}

	public void lastContent()
	{
		foreach (ListBox lb in listBoxes) 
		{
			lb.unitMove(1 , false);
		}
	}
}
