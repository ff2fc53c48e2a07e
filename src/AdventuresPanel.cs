using UnityEngine;

/// <summary>
/// Panel shown at the start and end of an adventure, with title, text, star rating and buttons that
/// vary by panel type.
/// </summary>
public class AdventuresPanel : MonoBehaviour {
	public UILabel titleLabel,headingLabel,descriptionLabel;
	public UISprite[] stars;
	public UIButton restartButton, homeButton, playButton;

	void Start () {
	}
	
	public void Init(Constants.AdventuresPanelType type, string title, string heading, string desc, int totalStars) {
		gameObject.SetActive(true);

		titleLabel.text = title;
		descriptionLabel.text = desc;

		// The start panel shows the heading with no stars and no home or restart buttons.
		if (type == Constants.AdventuresPanelType.kAdventuresPanelStart) {
			homeButton.gameObject.SetActive(false);
			restartButton.gameObject.SetActive(false);
			headingLabel.gameObject.SetActive(true);
			for (int i = 0; i < stars.Length ; i++ ) {
				stars[i].gameObject.SetActive(false);
			}
			headingLabel.text = heading;
		}
		else {
			homeButton.gameObject.SetActive(true);
			restartButton.gameObject.SetActive(true);
			// Only the failed panel hides Play; playButton is never switched back on here, so a
			// reused panel keeps it hidden.
			if (type == Constants.AdventuresPanelType.kAdventuresPanelFailed) {
				playButton.gameObject.SetActive(false);
			}
			for (int i = 0; i < stars.Length ; i++ ) {
				stars[i].gameObject.SetActive(true);
			}
			headingLabel.gameObject.SetActive(false);
			
			// Stars past totalStars get the "_Background" sprite; with 3 stars and totalStars 1,
			// stars 2 and 3 are dimmed. The suffix goes on the lit name, so a second Init on the
			// same panel neither repeats it nor keeps an earlier dimming.
			for (int i = 0; i < stars.Length ; i++ ) {
				string imageName = stars[i].spriteName.Replace("_Background", string.Empty);
				if ((i+1) > totalStars) {
					imageName = imageName + "_Background";
				}
				stars[i].spriteName = imageName;
			}	
		}

	}
}
