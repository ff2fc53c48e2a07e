// Stand-in for the NGUI plug-in (cannot be had here): the label, sprite and button widgets with
// only the members the game calls. Nothing is drawn; the host prints them.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

public class UISprite : MonoBehaviour {
	public string spriteName;
	public float fillAmount = 1;
}

public class UIButton : MonoBehaviour {
	/// <summary>
	/// The button whose click is being handled; the host sets it, as NGUI does.
	/// </summary>
	public static UIButton current;
	public bool isEnabled = true;
}
