/*
 * Ends part of a level when something enters the trigger. A Player counts one objective as done,
 * and an Enemy marks the level lost. In both cases LevelManager re-evaluates, time slows to 0.3
 * and the trigger destroys itself.
 */
using UnityEngine;

public class GameStatusCheck : MonoBehaviour 
{
	void OnTriggerEnter(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().Objectives -=1;
			GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().OnLevelCheck();
			Time.timeScale = 0.3f;
			Destroy(gameObject);
		}
		else if(col.CompareTag("Enemy"))
		{
			Debug.Log("I m here pick me");
		    GameManager.Instance.GameStatus = "Loose";
			GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().OnLevelCheck();
			Time.timeScale = 0.3f;
			Destroy(gameObject);
		}
	}
}
