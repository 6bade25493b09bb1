using UnityEngine;

/// <summary>
/// Keeps the player's points; GameManager adds the wave bonuses, directly or by SendMessage.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	//Singleton properties
	public static ScoreManager instance;
	
	public float currentPoints = 0;
	
	void Awake()
	{
		instance = this;
	}
	
	public void AddBonusPoints(float points)
	{
		currentPoints += points;
	}
}
