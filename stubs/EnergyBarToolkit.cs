// Stand-in for the Energy Bar Toolkit plug-in (cannot be had here): the bar holds its values and
// the renderer its colour; nothing is drawn.
using UnityEngine;

public class EnergyBar : MonoBehaviour {
	public int valueCurrent;
	public int valueMax;

	public void SetValueMax(int value) { valueMax = value; }
	public void SetValueCurrent(int value) { valueCurrent = value; }
}

namespace EnergyBarToolkit {
	public class FilledRenderer3D : MonoBehaviour {
		public Color textureBarColor;
	}
}
