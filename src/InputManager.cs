using UnityEngine;

public class InputManager : Singleton<InputManager>
{
	/// <summary>
	/// Restart reloads the active scene through GameManager.
	/// </summary>
	public void OnResetButtonClicked()
	{
		GameManager.Instance.OnRestart();
	}

	// Update is called once per frame
	void Update()
	{
	}
}
