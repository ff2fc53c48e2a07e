/*
 * Handlers for in-game buttons, forwarding to GameController.SharedController(), the main camera's
 * KTCamera, or AdManager. Attack and pause act only after the game has started and while
 * CanInteract is true; resume needs CanInteract false instead. Home, restart, upgrades and
 * adventure play forward with no check.
 */
using UnityEngine;

public class GameplayClickHandler : MonoBehaviour {

	void Start () {
	 
	}

    /// <summary>
    /// Forces an interstitial even when isProVersion is set.
    /// </summary>
    public void MoreGamesClicked()
    {
        print("More Games Clicked");
        AdManager.ShowInterstial(true);
    }

	public void AttackClicked() {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().player.Attack();
        }
	}
	
	public void PauseClicked() {
        if (GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted) {
            GameController.SharedController().PauseGame(true);
        }
	}
    
	public void HomeClicked() {
		GameController.SharedController().HomePressed();
	}
	
    public void RestartClicked() {
		GameController.SharedController().RestartPressed();
	}
	
    public void ResumeClicked() {
        if (!GameController.SharedController().CanInteract && GameController.SharedController().HasGameStarted)
        {
            GameController.SharedController().PauseGame(false);
        }
	}

	public void AdventuresPlayClicked() {
		GameController.SharedController().AdventuresPlayClicked();
	}
	
	public void UpgradesClicked() {
		GameController.SharedController().UpgradesPressed();
	}
    
	public void CameraClicked() {
		Camera.main.GetComponent<KTCamera>().SwitchCamera();
	}
}
