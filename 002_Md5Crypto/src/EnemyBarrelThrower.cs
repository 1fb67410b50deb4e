/*
 * Drives an enemy that throws barrels at the player. From Start, a check runs every 0.25 s, unless
 * the enemy is dead or the game is over or paused. It readies a barrel and plays Throw when the
 * player is within maxThrowDistance, faces the player, and asks the manager to reposition it
 * beyond 300 units. ThrowBarrel detaches the held barrel and gives it a 60-degree ballistic launch
 * toward the player. currBarrel links the two: a held barrel has a parent, a thrown one does not.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnemyBarrelThrower : MonoBehaviour {

    public enum EnemyState{
        LOOKING,
        ATTACKING,
		DIE,
    };
    public EnemyState currentState;
    public Animation anim;
    public Transform player;
    private bool isThrowingBarrels = false;
    public GameObject barrel;
	private Vector3 barrelStartPos;
    private GameObject currBarrel;
    public GameObject Trail;
    public float maxThrowDistance = 100;
	public GameObject currentAnchor;
	public int life = 5;

    // Use this for initialization
    private void Start(){
						
        player = GameObject.FindGameObjectWithTag("Player").transform;
        InvokeRepeating("CheckPlayerPosition", 1, 0.25f);
        anim.Play("barrelidle");
        anim["Throw"].speed = 2;
        anim["barrelhit"].speed = 2;
    }
	
    private void CheckPlayerPosition(){
        if(currentState == EnemyBarrelThrower.EnemyState.DIE || FarmModeManager.instance.gameState == GameState.Over || FarmModeManager.instance.gameState == GameState.Paused){
            return;
        }
		
		float distance = Vector3.Distance(player.position, transform.position);
        if(distance < maxThrowDistance){
            // While the hit reaction plays, the enemy only tracks the player and does not start a
            // throw.
            if(anim.IsPlaying("barrelhit")){
                transform.GetChild(0).LookAt(player.position);
                return;
            }
            currentState = EnemyBarrelThrower.EnemyState.ATTACKING;
            isThrowingBarrels = true;
            // A barrel is readied in the hand while none is; it only launches when ThrowBarrel
            // runs, presumably from the Throw clip.
            InstantiateBarrel();
            anim.Play("Throw");
        }
        else{
            currentState = EnemyBarrelThrower.EnemyState.LOOKING;
			
			if(distance > 300f){
				// reposition
				BarrelThrowerManager.instance.RepositionBarrelthrower(this.gameObject);
			}
            isThrowingBarrels = false;
        }
        // Turning toward the player is skipped while the player is powered up.
        if(PlayerFarmMode.instance.powerupState == PowerupState.notPoweredUp){
            transform.GetChild(0).LookAt(player.position);
        }
    }
	
	private void RepositionToNearestPosition()
	{
		
	}

    private void InstantiateBarrel()
    {
        // A barrel still in the hand (not thrown yet) is kept.
        if (currBarrel != null && currBarrel.transform.parent != null)
            return;
        // The template barrel stays in the hand as the source; each clone copies its parent and
        // its local position, rotation and scale.
        GameObject newBarrel = Instantiate(this.barrel, this.barrel.transform.parent);
        newBarrel.transform.localPosition = this.barrel.transform.localPosition;
        newBarrel.transform.localEulerAngles = this.barrel.transform.localEulerAngles;
        newBarrel.transform.localScale = this.barrel.transform.localScale;
		
        currBarrel = newBarrel;
    }

    public void PlayAnimationWithDelay(string clipname, float mTime){
        StartCoroutine(playAnimationDelay(clipname, mTime));
    }
	
    private IEnumerator playAnimationDelay(string clipname, float mTime){
        yield return new WaitForSeconds(mTime);
        anim.Stop();
        anim.Play(clipname);
    }
	
    public void ThrowBarrel() {
		if(currBarrel == null) {
			return;
		}
        currBarrel.SetActive(true);
        Vector3 toTarget = player.position - transform.position;
        Debug.DrawLine(transform.position, player.position, Color.red);
        // Only the height difference is kept for the correction below; distance is the full 3D
        // distance.
        float heightDifference = toTarget.y;
        float distance = toTarget.magnitude;
        float theta = 60 * Mathf.Deg2Rad; // Convert to radians
        // The aim direction rises at 60 degrees over the full distance; for a distance of 10, y
        // becomes 10 × tan 60° ≈ 17.3.
        toTarget = new Vector3(toTarget.x, distance * Mathf.Tan(theta), toTarget.z);
        // A higher target lengthens the effective range: a target 5 units up adds 5 / 1.732 ≈ 2.9.
        distance += heightDifference / Mathf.Tan(theta);
        // The range formula R = v² sin 2θ / g, solved for v. With θ = 60°, g = 9.81, a distance of
        // 10 and no height difference, v = sqrt(10 × 9.81 / 0.866) ≈ 10.6.
        float speedforce = Mathf.Sqrt(distance * Physics.gravity.magnitude / Mathf.Sin(2 * theta));
        transform.GetChild(0).LookAt(player.position);
        // Clearing the parent marks the barrel as thrown, so the next InstantiateBarrel makes a
        // new one.
        currBarrel.transform.parent = null;
        currBarrel.GetComponent<Rigidbody>().isKinematic = false;
        currBarrel.GetComponent<Rigidbody>().velocity = speedforce * toTarget.normalized;
        currBarrel.GetComponent<Rigidbody>().AddTorque(new Vector3(1000, 1000, 1000), ForceMode.Impulse);
    }

    private void Update()
    {
    }
}
