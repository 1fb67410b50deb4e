/*
 * Drives two health bars and a scatter slider. A large health value is shown on cowHealth and a
 * small one on characterHealth, each from 0 to 100 in steps of 5. The plus and minus methods clamp
 * the value, set the bar's fill fraction and tint the bar between MinHealthColor and
 * MaxHealthColor by that fraction. The minus methods also pulse the boss or the player with an
 * iTween scale-up, whose completion calls a reset tween on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class farmMode : MonoBehaviour {
	public Image cowHealth;
	public Image characterHealth;
	public GameObject deployButton;
	
	private float max_healthL = 100;
	private float max_healthS = 100;
	
	private float cur_healthL;
	private float cur_healthS;

	public Color MaxHealthColor;
	public Color MinHealthColor;
	public GameObject boss;
	public GameObject player;

	public float min;
	public float max_BAR = 100;
	public Slider scaterBar;
	// Use this for initialization
	void Start () {
		cur_healthL = max_healthL;
		cur_healthS = max_healthS;
		scaterBar.maxValue = max_BAR;
	}
	// Update is called once per frame
	void Update () {
		
	}

	public void pressedButton()
	{
		// Shrinks the deploy button to 0.7 while pressed; releaseButton restores it to 1.
		deployButton.transform.localScale = new Vector3(0.7f, 0.7f , 0.7f);
	}
	public void releaseButton()
	{
		deployButton.transform.localScale = new Vector3(1f, 1f , 1f);
	}
	void setHealthL(float myhealth)
	{
		cowHealth.fillAmount = myhealth;
	}
	void setHealthS(float myhealth)
	{
		characterHealth.fillAmount = myhealth;
	}

	public void LargePlus(){
		// Example: at 100 a plus stays at 100, and at 40 a minus gives 35 and a fill of 0.35.
		cur_healthL = Mathf.Min(cur_healthL + 5, max_healthL); 
		float new_health = cur_healthL/ max_healthL;
		if(new_health > (1)) {
			new_health = 1;
		}
		setHealthL(new_health);
		cowHealth.color = Colorx.Slerp(MinHealthColor , MaxHealthColor , new_health);
	}

	public void LargeMinus(){
		cur_healthL = Mathf.Max(cur_healthL - 5, 0); 
		float new_health = cur_healthL/ max_healthL;
		if(new_health <0) {
			new_health = 0;
		}
		setHealthL(new_health);
		cowHealth.color = Colorx.Slerp(MinHealthColor, MaxHealthColor, new_health);
		bossHit();
	}
	public void SmallPlus(){
		cur_healthS = Mathf.Min(cur_healthS + 5, max_healthS); 
		float new_health = cur_healthS/ max_healthS;
		 
		setHealthS(new_health);
		characterHealth.color = Colorx.Slerp(MinHealthColor , MaxHealthColor , new_health);
	}
	
	public void SmallMinus(){
		cur_healthS = Mathf.Max(cur_healthS - 5, 0); 
		float new_health = cur_healthS/ max_healthS;
		
		setHealthS(new_health);
		characterHealth.color = Colorx.Slerp(MinHealthColor, MaxHealthColor, new_health);
		playerHit();
	}
	void bossHit(){
		// Scales x and y to 1.2 over 0.2 s, then iTween calls resetBoss on this GameObject by
		// name, so the name string and the method name must match.
		iTween.ScaleTo(boss.gameObject, iTween.Hash("x",1.2f,"y",1.2f, "time", 0.2f, "OnComplete","resetBoss","onCompleteTarget",gameObject));
	}
	void resetBoss(){
		iTween.ScaleTo(boss.gameObject, iTween.Hash("x",1f,"y",1f, "time", 0.1f));
	}
	void playerHit(){
		iTween.ScaleTo(player.gameObject, iTween.Hash("x",1.2f,"y",1.2f, "time", 0.2f, "OnComplete","resetPlayer","onCompleteTarget",gameObject));
	}
	void resetPlayer(){
		iTween.ScaleTo(player.gameObject, iTween.Hash("x",1f,"y",1f, "time", 0.1f));
	}
	public void increseScater(){
		// The slider clamps its value to its range, so repeated presses stop at max_BAR or at its
		// minimum.
		scaterBar.value += 10;
	}
	public void decreaseScater(){
		scaterBar.value -= 10;
	}

}
