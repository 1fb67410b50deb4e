/*
 * A gang member checks every 0.5 s how far it is from the controller's player. Once it is within
 * StoppingDistance while the gang is attacking, it stops and disables its NavMeshAgent and plays
 * Attack. From then on it faces the player, switching to Idle during a hideout and back to Attack
 * afterwards.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyGang : MonoBehaviour
{
	public NavMeshAgent thisAgent;
	[HideInInspector]
	public Animation thisAnimation;
	public bool isAttacking;
	public GameObject trail;
	// Use this for initialization
	void Start ()
	{
		thisAgent = GetComponent<NavMeshAgent>();
		InvokeRepeating("CheckPlayerDistance", 0.5f, 0.5f);
	}

	void CheckPlayerDistance()
	{
		// The agent-enabled check makes this branch run only once, because it disables the agent
		// itself.
		if(Vector3.Distance(transform.position, EnemyGangController.instance.Player.transform.position) < EnemyGangController.instance.StoppingDistance && EnemyGangController.instance.currentGangState == EnemyGangController.GangState.ATTACKING && thisAgent.enabled)
		{
			PrineRiaLog.Log(Vector3.Distance(transform.position, EnemyGangController.instance.Player.transform.position).ToString(),null);
			thisAgent.isStopped = true;
			thisAgent.enabled = false;
			isAttacking = true;
			thisAnimation.Play("Attack");
		}

		if(isAttacking)
		{	
			transform.LookAt(EnemyGangController.instance.Player.transform);
			if(FarmModeManager.instance.hideOutState != HideOutState.None)
			{
				thisAgent.enabled = false;
				thisAnimation.Play("Idle");
			}else if(thisAnimation.IsPlaying("Idle"))
			{
				thisAnimation.Play("Attack");
			}
		}
	}
	
}
