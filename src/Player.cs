using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public bool isUserPlayer;
    // The points of the cards still in hand.
    public List<int> cardPoints = new List<int>();

    // The points the player still holds: the fewest wins.
    public int GetTotalPoints()
    {
        int total = 0;
        foreach (int points in cardPoints)
            total += points;
        return total;
    }
}
