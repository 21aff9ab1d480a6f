/*
 * Scrolls the background texture: vertically while the slot machine spins, horizontally otherwise,
 * and pauses while an interstitial locks input.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	public Material backgroundMat;
	
	float xPos;
	float yPos;
	float speed = 0.5f;
	
	void Update () {
		
		if (AdManager.singleton.InputLockedFromInterstitial()) {
			return;
		}
		
		if (SlotMachine.singleton.spinning) {
			// Vertical scrolling runs at ten times the horizontal rate, and subtracting one past 1
			// keeps the offset within one tile.
			yPos += Time.deltaTime * 10*speed;
			if (yPos > 1) {
				yPos--;
			}
		} else {
			xPos += Time.deltaTime * speed;
			if (xPos > 1) {
				xPos--;
			}
		}
		
		backgroundMat.SetTextureOffset ("_MainTex", new Vector2 (xPos, yPos));
	}
}
