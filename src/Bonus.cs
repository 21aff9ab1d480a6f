using UnityEngine;
using System.Collections;

/// <summary>
/// The bonus round: one pick per tap, each winning the bet times a multiplier of 1 to 10; the total
/// goes back to the SlotMachine on this object.
/// </summary>
public class Bonus : MonoBehaviour {
  public IEnumerator BeginBonusGame(int picks, float bet) {
    float winnings = 0f;

    for (int i = 1; i <= picks; i++) {
      // Waits a frame first, so the tap that started the round is not taken as a pick.
      do {
        yield return null;
      } while (!Input.GetMouseButtonDown(0));

      float win = bet * Random.Range(1, 11);
      winnings += win;
      print("Bonus pick " + i + " of " + picks + " wins " + win);
    }

    GetComponent<SlotMachine>().BonusReturn(winnings);
  }
}
