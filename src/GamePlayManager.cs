using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The round's players and the direction of play.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
    public static GamePlayManager instance;

    public List<Player> players = new List<Player>();
    public bool clockwiseTurn = true;

    void Awake()
    {
        instance = this;
    }
}
