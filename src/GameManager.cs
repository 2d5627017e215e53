using UnityEngine;

/// <summary>
/// Sits on the object "GameManager" beside PlayerController. It holds the saved player data, the
/// joystick position that the on-screen joystick writes, and whether the level is still played.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum TGameState { GAME, WIN, LOSE }

    public TGameState gameState = TGameState.GAME;
    public PlayerInfo playerInfo = new PlayerInfo();
    public Vector2 JoyPos;

    /// <summary>
    /// Reads every field of playerInfo from PlayerPrefs under its own name. The menu leaves
    /// LevelCurrent and GameMode there.
    /// </summary>
    public void LoadPlayerData()
    {
        foreach (var field in typeof(PlayerInfo).GetFields())
        {
            field.SetValue(playerInfo, PlayerPrefs.GetInt(field.Name));
        }
    }

    public void Win()
    {
        gameState = TGameState.WIN;
        SavePlayerData();
    }

    public void Lose()
    {
        gameState = TGameState.LOSE;
        SavePlayerData();
    }

    void SavePlayerData()
    {
        foreach (var field in typeof(PlayerInfo).GetFields())
        {
            PlayerPrefs.SetInt(field.Name, (int)field.GetValue(playerInfo));
        }
        PlayerPrefs.Save();
    }
}

[System.Serializable]
public class PlayerInfo
{
    public int XP;
    public int PLEVEL;
    public int LevelCurrent;
    public int GameMode;
    public int PENERGY;
    public int allyAmount;
    public int childAmount;
}
