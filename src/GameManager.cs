/*
 * A lazily created singleton that carries the level number, session flag and status string across
 * scene loads.
 */
using UnityEngine;

public class GameManager
{
	private static GameManager instance = null;
	public string GameStatus;
	public int CurrentLevel = 1, SessionStatus;

	GameManager(){}

	public static GameManager Instance
	{
		get
		{
			if(instance == null)
				instance = new GameManager();
			return instance;
		}
	}
}
