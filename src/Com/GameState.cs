/*
 * Client game states, NoInit 0 through QueueCancell 6, with no Max.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com
{
    public enum GameState
    {
        NoInit,
        Login,
        CreateRole,
        ChooseRole,
        PrepareGame,
        InGame,
        QueueCancell,
    }
}
